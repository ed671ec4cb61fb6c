// Stand-in for the KGF debug console package: the levels of its log entries.
public enum KGFeDebugLevel
{
	eDebug,
	eInfo,
	eWarning,
	eError,
	eFatal
}
