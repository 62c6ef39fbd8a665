using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// LoginButton by partner kind.
/// Can be in Editor and runtime, automaticaly added components and mapped to PartnerKind.
/// </summary>
[RequireComponent(typeof(UIButton))]
[DisallowMultipleComponent]
[ExecuteInEditMode]
public class PartnerLoginButton : MonoBehaviour
{
	public PartnerKind partner;
	public UIButton button;

	public void ManualAwake()
	{
		if (this.button == null)
		{
			this.button = this.GetComponent<UIButton>();
			this.button.onClick.Clear();
		}

		if (this.partner == PartnerKind.None)
		{
			// Fill partner by button name
			switch (this.gameObject.name)
			{
				case "ConnectWithFBButton":
					this.partner = PartnerKind.Facebook;
					break;

				case "ConnectWithOkButton":
					this.partner = PartnerKind.Ok;
					break;

				case "ConnectWithGoogleButton":
					this.partner = PartnerKind.GooglePlus;
					break;

				case "ConnectWithKakaoButton":
					this.partner = PartnerKind.Kakao;
					break;
			}
		}
	}

	private static Dictionary<string, int> names;

    void Awake()
    {
		this.ManualAwake();
    }
}
