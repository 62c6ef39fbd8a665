/// <summary>
/// Stands in for the Play Store service while a Kakao user is not yet authorized: play is refused,
/// only Kakao login is offered, Korean is the default language, and Auth finishes at once without
/// contacting any service.
/// </summary>
internal class KakaoAndroidPlayStoreUnauthorized : AndroidPlayStore
{
	public override bool CanPlay()
	{
		return false;
	}

	public override void Auth(string userID)
	{
		Integration.OnAuthorizationSuccessSaveReady();
		OnAuthorized();
	}

	public override PartnerKind GetCurrentPartnerKind()
	{
		return PartnerKind.KakaoUnauthorized;
	}

	public override bool CanLoginWithGoogle()
	{
		return false;
	}

	public override bool CanLoginWithFacebook()
	{
		return false;
	}

	public override bool CanLoginWithOk()
	{
		return false;
	}

	public override bool CanLoginWithKakao()
	{
		return true;
	}

	public override bool CanLoginWith(PartnerKind kind)
	{
		return kind == PartnerKind.Kakao;
	}

	public override Language GetDefaultLanguage()
	{
		return Language.Korean;
	}
}
