/*
 * Copies a login token's bonuses and new-account flag; a null bonus list becomes an empty one.
 */
using System.Collections.Generic;

public class LoginData
{
	public List<BonusResponse> bonuses;
	public bool newAccount;

	public LoginData(LoginToken token)
	{
		bonuses = token.bonuses ?? new List<BonusResponse>();
		newAccount = token.newAccount;
	}
}
