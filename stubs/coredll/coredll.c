/* Stand-in for the Pocket PC system library coredll.dll: only the three calls SystemShell makes.
   LocalAlloc and LocalFree allocate and free; ShellExecuteEx does not open anything, it prints the
   path of the document it was asked to open on standard output, one line each. Built by the
   build with gcc and mapped to "coredll.dll" by the <dllmap> in Snipper.exe.config. */
#include <stdio.h>
#include <stdint.h>
#include <stdlib.h>

/* The fields of SystemShell's CEProcess, in order, up to the file name. */
struct CEProcess
{
	uint32_t Size;
	uint32_t Mask;
	void *Verb;
	const uint16_t *Filename;
};

void *LocalAlloc(int flags, int size)
{
	return (flags & 0x0040) ? calloc(1, size) : malloc(size);
}

void LocalFree(void *ptr)
{
	free(ptr);
}

/* Writes the UTF-16 file name as UTF-8. */
int ShellExecuteEx(struct CEProcess *ex)
{
	const uint16_t *p = ex->Filename;
	for (; p && *p; p++)
	{
		uint32_t c = *p;
		if (c >= 0xD800 && c < 0xDC00 && p[1] >= 0xDC00 && p[1] < 0xE000)
			c = 0x10000 + ((c - 0xD800) << 10) + (*++p - 0xDC00);
		if (c < 0x80)
			putchar(c);
		else if (c < 0x800)
			printf("%c%c", 0xC0 | (c >> 6), 0x80 | (c & 0x3F));
		else if (c < 0x10000)
			printf("%c%c%c", 0xE0 | (c >> 12), 0x80 | ((c >> 6) & 0x3F), 0x80 | (c & 0x3F));
		else
			printf("%c%c%c%c", 0xF0 | (c >> 18), 0x80 | ((c >> 12) & 0x3F), 0x80 | ((c >> 6) & 0x3F), 0x80 | (c & 0x3F));
	}
	putchar('\n');
	fflush(stdout);
	return 1;
}
