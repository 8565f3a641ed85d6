/* Stand-in for the board's coredll.dll (Windows CE) and two of its stream drivers, built as
 * libcoredll.so, which Mono loads for [DllImport("coredll.dll")].
 * "ADC1:" answers ADCIOCTL_READ with the switch bits; "GIO1:" keeps the digital outputs written,
 * gives them back as inputs through the jig's wiring mask, and gives the four analog inputs.
 * The switch bits, analog values and wiring mask are read at each call from the text file named
 * by ATS_BOARD (default board.txt), so they can be changed while the program runs. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define HANDLE_ADC ((void *)1)
#define HANDLE_GIO ((void *)2)

static uint32_t outputs;

static void read_board(uint32_t *sw, uint32_t ai[4], uint32_t *wiring)
{
    const char *name = getenv("ATS_BOARD");
    FILE *f = fopen(name ? name : "board.txt", "r");
    char line[128];

    *sw = 0;
    *wiring = 0xFFFFFFFF;
    memset(ai, 0, 4 * sizeof(uint32_t));
    if (!f)
        return;
    while (fgets(line, sizeof line, f)) {
        sscanf(line, "switch=%i", sw);
        sscanf(line, "ai=%u %u %u %u", &ai[0], &ai[1], &ai[2], &ai[3]);
        sscanf(line, "wiring=%i", wiring);
    }
    fclose(f);
}

/* lpFileName comes as UTF-16 (CharSet.Unicode). */
void *CreateFileW(const uint16_t *name, uint32_t access, uint32_t share, void *security,
                  uint32_t creation, uint32_t flags, void *template_file)
{
    char narrow[16];
    int i;

    for (i = 0; i < 15 && name[i]; i++)
        narrow[i] = (char)name[i];
    narrow[i] = 0;
    if (strcmp(narrow, "ADC1:") == 0)
        return HANDLE_ADC;
    if (strcmp(narrow, "GIO1:") == 0)
        return HANDLE_GIO;
    return (void *)-1;
}

int32_t DeviceIoControl(void *handle, uint32_t code, uint8_t *in, int32_t in_size,
                        uint8_t *out, int32_t out_size, int32_t *returned, void *overlapped)
{
    uint32_t sw, ai[4], wiring, arg = 0, value;

    read_board(&sw, ai, &wiring);
    if (in && in_size >= 4)
        memcpy(&arg, in, 4);
    if (handle == HANDLE_ADC && code == 0x2231BC && in[0] == 0x63)
        value = sw;
    else if (handle == HANDLE_GIO && code == 0x2231C0)
        value = outputs = arg;
    else if (handle == HANDLE_GIO && code == 0x2231C4)
        value = outputs & wiring;
    else if (handle == HANDLE_GIO && code == 0x2231C8 && arg < 4)
        value = ai[arg];
    else
        return 0;
    if (out_size >= 4)
        memcpy(out, &value, 4);
    *returned = 4;
    return 1;
}

int32_t CloseHandle(void *handle)
{
    return handle == HANDLE_ADC || handle == HANDLE_GIO;
}
