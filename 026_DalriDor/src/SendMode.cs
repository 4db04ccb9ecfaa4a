/*
 * Chooses which send call and matching receive function multysend uses for each file.
 */
namespace DalriDor
{
	public enum SendMode
	{
		REGULAR = 0,
		SERIAL = 1,
		PAYEE = 2
	}
}
