/* Stand-in for the WinDev runtime's wd190obj.dll / wd190obj64.dll, not the runtime itself:
   it exports onXAMLEvent only, and prints on one line the three values that it received. */
#include <stdio.h>
#include <wchar.h>

__declspec(dllexport) void __stdcall onXAMLEvent(void *pChamp, const wchar_t *pszChampSource, const wchar_t *pszNomEvent)
{
	printf("onXAMLEvent %p %ls %ls\n", pChamp, pszChampSource, pszNomEvent);
	fflush(stdout);
}
