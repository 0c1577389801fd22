namespace wd190xaml
{
	// Numéros d'erreur mémorisés par CHostPage._SetLastError
	public enum nNUMERR
	{
		/// <summary>
		/// Values count from zero in declaration order, so inserting a member renumbers later ones.
		/// </summary>
		CHAMPNONTROUVE,
		PROPNONTROUVE,
		METHODENONTROUVE,
		METHODEEXECPTION
	}
}
