/*
 * Stand-in for the vendor's native indicator library, which can't be had. It is built under
 * both names the studies load it by, JalraRix.dll and DRANOVANIndicators.dll.
 *
 * Init is where the library decides whether an indicator is entitled. Like a licence server's
 * stand-in, this one always refuses: Init hands out no id, so every study logs its
 * "INDICATOR NOT ENTITLED" message. SetBar and SetParameter refuse every id, since none was
 * handed out, and Value answers 0.0, the value of an instance that doesn't exist.
 */

#ifdef _WIN32
#define VENDOR_EXPORT __declspec(dllexport)
#define VENDOR_CALL __stdcall
#else
#define VENDOR_EXPORT
#define VENDOR_CALL
#endif

#define NOT_ENTITLED -1

VENDOR_EXPORT int VENDOR_CALL DRANOVAN_IndicatorInit(const char *tpe, const char *ind, const char *sym)
{
	return NOT_ENTITLED;
}

VENDOR_EXPORT int VENDOR_CALL DRANOVAN_IndicatorSetBar(int id, int barno, int edate, int etime, double O, double H, double L, double C, double pV, double nV)
{
	return NOT_ENTITLED;
}

VENDOR_EXPORT double VENDOR_CALL DRANOVAN_IndicatorValue(int id, int valid)
{
	return 0.0;
}

VENDOR_EXPORT int VENDOR_CALL DRANOVAN_IndicatorSetParameter(int id, int parm, double val)
{
	return NOT_ENTITLED;
}
