/* Stand-in for the maker's native Skin.dll (licence check and machine code), mapped in
   VellaTro.exe.config. The licence check always refuses. There is no chapter decryption entry:
   the program's call to it fails and is handled as unlicensed. */
#include <stdio.h>
#include <string.h>

/* Licence check: refuses every code and series. */
int djasjfoweiraefjlsfd(const char *licName, const char *licPass)
{
    (void)licName;
    (void)licPass;
    return 0;
}

/* Machine code: the 32 characters of this machine's id, read into the caller's 32-byte buffer. */
void djasjfoweiroefjlsfd(char *hh)
{
    const char *files[] = { "/etc/machine-id", "/var/lib/dbus/machine-id" };
    memset(hh, '0', 32);
    for (int i = 0; i < 2; i++)
    {
        FILE *f = fopen(files[i], "r");
        if (f)
        {
            size_t n = fread(hh, 1, 32, f);
            fclose(f);
            if (n == 32)
                return;
            memset(hh, '0', 32);
        }
    }
}
