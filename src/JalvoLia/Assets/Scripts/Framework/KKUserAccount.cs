/*
 * Keeps one lazily created account holder. It caches the account id and password in memory and
 * mirrors each one to PlayerPrefs under its own fixed key.
 */
using UnityEngine;

public class KKUserAccount
{
	private static KKUserAccount m_self;
	private string m_accountId = string.Empty;
	private string m_password = string.Empty;

	public static KKUserAccount SharedInstance()
	{
		if (m_self == null) {
			m_self = new KKUserAccount ();
		}
		return m_self;
	}

	public void SetAccountId(string accountId)
	{
		// Null, empty or unchanged ids are ignored, so PlayerPrefs is written only when the id
		// really changes.
		if (!string.IsNullOrEmpty(accountId) && !m_accountId.Equals(accountId)) {
			m_accountId = accountId;
			PlayerPrefs.SetString ("UserAccountId", m_accountId);
		}
	}

	public string GetAccountId()
	{
		// PlayerPrefs is read only while the cache is empty, so a saved id is loaded on the first
		// call after launch.
		if (string.IsNullOrEmpty (m_accountId)) {
			m_accountId = PlayerPrefs.GetString ("UserAccountId");
		}
		return m_accountId;
	}

	public void SetPassword(string password)
	{
		if (!string.IsNullOrEmpty (password) && !m_password.Equals (password)) {
			m_password = password;
			PlayerPrefs.SetString("UserAccountPw",m_password);
		}
	}

	public string GetPassword()
	{
		// Follows the same cache-then-PlayerPrefs lookup as GetAccountId, using the password key.
		if (string.IsNullOrEmpty (m_password)) {
			m_password = PlayerPrefs.GetString ("UserAccountPw");
		}
		return m_password;
	}
}
