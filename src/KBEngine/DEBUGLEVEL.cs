/*
 * Log levels ordered from DEBUG at 0 up to NOLOG at 4.
 */
namespace KBEngine
{
	public enum DEBUGLEVEL
	{
		DEBUG,
		INFO,
		WARNING,
		ERROR,
		NOLOG
	}
}
