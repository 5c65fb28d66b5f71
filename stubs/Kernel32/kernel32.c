/* Stand-in for the Windows kernel32 calls that Obnevio.DocumentServices makes on its export path
 * under Mono, mapped by the dllmap in Obnevio.DocumentServices.dll.config. GetLocaleInfoW answers
 * LOCALE_IPAPERSIZE from the C library's LC_PAPER (the user's paper size): "1" Letter, "5" Legal,
 * "9" A4. Everything else fails (returns 0), as GetLocaleInfo does for what it cannot answer. */
#include <langinfo.h>
#include <locale.h>
#include <stdint.h>

#define LOCALE_IPAPERSIZE 0x100A

int GetLocaleInfoW(unsigned int locale, unsigned int type, uint16_t *data, int cch)
{
    const char *code;
    int height, i, length;
    (void)locale;
    if (type != LOCALE_IPAPERSIZE)
        return 0;
    setlocale(LC_PAPER, "");
    height = (int)(intptr_t)nl_langinfo(_NL_PAPER_HEIGHT);
    if (height == 279) code = "1";
    else if (height == 356) code = "5";
    else if (height == 297) code = "9";
    else return 0;
    for (length = 0; code[length]; length++) ;
    if (cch == 0)
        return length + 1;
    if (cch < length + 1 || data == 0)
        return 0;
    for (i = 0; i <= length; i++)
        data[i] = (uint16_t)code[i];
    return length + 1;
}
