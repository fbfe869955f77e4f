/*
 * FTD2XX stand-in: a plain replacement for the FTDI D2XX driver (FTD2XX.dll) and for the PGA unit
 * it reaches, so that the program and its tests run on a machine with neither. The build compiles
 * it into libFTD2XX.so beside the assemblies, where Mono resolves DllImport("FTD2XX.dll") to it.
 *
 * It holds one FT232R whose EEPROM says "Lorrotro PGA", and behind it a PGA unit: the ASCII
 * application protocol (settings kept per command and key, actions, logs, memory reads and dumps)
 * and the STM32 system bootloader, chosen by the CBUS reset and boot pins. Only the driver calls
 * the program makes are here. The external flash holds the data log at 0 and the fault log at
 * 0x100000; their records come from the files named by FTD2XX_STUB_DATALOG and
 * FTD2XX_STUB_FAULTLOG, read when the unit is opened.
 */
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

typedef unsigned int DWORD;
typedef unsigned short WORD;
typedef unsigned char UCHAR;

enum { FT_OK = 0, FT_INVALID_HANDLE = 1, FT_DEVICE_NOT_FOUND = 2, FT_DEVICE_NOT_OPENED = 3 };
enum { APP, BOOTLOADER, HELD_IN_RESET };

#define HANDLE 1
#define INTERNAL_BASE 0x08000000u
#define INTERNAL_SIZE 0x80000u
#define EXTERNAL_SIZE 0x200000u
#define FAULT_BASE 0x100000u
#define PAGE_SIZE 1024u
#define ACK 0x79
#define NACK 0x1F

typedef struct {
    DWORD Signature1, Signature2, Version;
    WORD VendorId, ProductId;
    char *Manufacturer, *ManufacturerId, *Description, *SerialNumber;
    WORD MaxPower, PnP, SelfPowered, RemoteWakeup;
    UCHAR Rev4, IsoIn, IsoOut, PullDownEnable, SerNumEnable, USBVersionEnable;
    WORD USBVersion;
    UCHAR Rev5, IsoInA, IsoInB, IsoOutA, IsoOutB, PullDownEnable5, SerNumEnable5, USBVersionEnable5;
    WORD USBVersion5;
    UCHAR AIsHighCurrent, BIsHighCurrent, IFAIsFifo, IFAIsFifoTar, IFAIsFastSer, AIsVCP, IFBIsFifo,
        IFBIsFifoTar, IFBIsFastSer, BIsVCP, UseExtOsc, HighDriveIOs, EndpointSize, PullDownEnableR,
        SerNumEnableR, InvertTXD, InvertRXD, InvertRTS, InvertCTS, InvertDTR, InvertDSR, InvertDCD,
        InvertRI, Cbus0, Cbus1, Cbus2, Cbus3, Cbus4, RIsVCP;
} FT_PROGRAM_DATA;

typedef struct { char key[8]; char value[96]; } Setting;

static int started, is_open, mode = APP, reset_pin, boot_pin;
static char serial[17] = "1234567890", description[65] = "Lorrotro PGA";
static char eeprom_serial[17], eeprom_description[65];
static char datalog_path[512], faultlog_path[512];
static unsigned char *rx;
static size_t rx_len, rx_pos, rx_cap;
static char line[1024];
static size_t line_len;
static unsigned char internal_flash[INTERNAL_SIZE], external_flash[EXTERNAL_SIZE];
static DWORD datalog_next, faultlog_next = FAULT_BASE;
static Setting settings[256];
static int setting_count;
static int cal_state[2], cal_point[2];
static char cal_value[2][9];
static unsigned char frame[300];
static size_t frame_len, frame_need;
static int bl_state;
static DWORD bl_address;

/* ---- reply queue (device to host) ---- */

static void send_bytes(const void *data, size_t n)
{
    if (rx_len + n > rx_cap) {
        rx_cap = (rx_len + n) * 2;
        rx = realloc(rx, rx_cap);
    }
    memcpy(rx + rx_len, data, n);
    rx_len += n;
}

static void send_byte(unsigned char b) { send_bytes(&b, 1); }

/* Sends ':' + "FF" + body + the 16-bit sum of "FF" + body in 4 hex digits, then CR. */
static void reply(const char *fmt, ...)
{
    char body[700], out[720];
    unsigned sum = 0;
    va_list ap;
    va_start(ap, fmt);
    vsnprintf(body + 2, sizeof body - 2, fmt, ap);
    va_end(ap);
    body[0] = body[1] = 'F';
    for (char *c = body; *c; c++) sum += (unsigned char)*c;
    int n = snprintf(out, sizeof out, ":%s%04X\r", body, sum & 0xFFFF);
    send_bytes(out, (size_t)n);
}

/* ---- settings store ---- */

static Setting *find(const char *key)
{
    for (int i = 0; i < setting_count; i++)
        if (!strcmp(settings[i].key, key)) return &settings[i];
    return NULL;
}

static void put(const char *key, const char *value)
{
    Setting *s = find(key);
    if (!s && setting_count < 256) s = &settings[setting_count++];
    if (!s) return;
    snprintf(s->key, sizeof s->key, "%s", key);
    snprintf(s->value, sizeof s->value, "%s", value);
}

static void putf(const char *value, const char *keyfmt, ...)
{
    char key[8];
    va_list ap;
    va_start(ap, keyfmt);
    vsnprintf(key, sizeof key, keyfmt, ap);
    va_end(ap);
    put(key, value);
}

static unsigned rtc_now(void) { return (unsigned)(time(NULL) - 946684800); }

static void factory_settings(void)
{
    static const char *plain[] = {
        "IS", "07PGA0001", "OM", "00", "ON", "01", "OV", "01", "OB", "00", "OA", "00", "TL", "00",
        "DO", "01", "OU00", "00", "OU01", "05ALICE", "OU02", "03BOB",
        "OR00", "00000000", "OR01", "03C26700", "OR02", "01E13380", "OR03", "01E13380",
        "OC00", "01E13380", "OC01", "0076A700", "OC02", "0076A700", "OC03", "0076A700",
        "SO00", "0700", "SO01", "0D01", "SS00", "0100", "SS01", "0001",
        "SX00", "40A00000", "SX01", "41C80000", "SI00", "40A00000", "SI01", "41C80000",
        "SP00", "3D23D70A", "SP01", "41A73333", "SN00", "06CO2-01", "SN01", "05O2-01",
        "RS00", "42", "RS01", "43", "RO00", "01", "RO01", "00", NULL };
    char now[9], due[9];
    for (int i = 0; plain[i]; i += 2) put(plain[i], plain[i + 1]);
    snprintf(now, sizeof now, "%08X", rtc_now());
    snprintf(due, sizeof due, "%08X", rtc_now() + 31536000u);
    put("OT", now);
    for (int s = 0; s < 2; s++) {
        putf("00", "SK%02X", s); putf("00", "SU%02X", s); putf("00", "SE%02X", s);
        putf("00000000", "SR%02X", s); putf("00000000", "SH%02X", s);
        putf(due, "SD%02X", s); putf(due, "SG%02X", s);
        putf(s ? "05" : "01", "AS%02X", s); putf("01", "AO%02X", s); putf("00", "RC%02X", s);
        for (int a = 0; a < 4; a++) putf("00000000000000000000000000", "SA%02X%02X", s, a);
        for (int p = 0; p < 2; p++) {
            putf(p ? "42C80000" : "00000000", "CX%02X%02X", s, p);
            putf("00000000", "CN%02X%02X", s, p);
            putf("00000000", "CV%02X%02X", s, p);
            putf("01", "CS%02X%02X", s, p);
            putf("02", "CP%02X%02X", s, p);
            putf("0000000000000000", "AI%02X%02X", s, p);
            putf("3F80000000000000", "AB%02X%02X", s, p);
            putf("000000000000000000", "AC%02X%02X", s, p);
        }
    }
}

/* The number of key bytes each setting command carries after its R or W. */
static int key_bytes(const char *cc)
{
    static const char *none = "OM ON OV OB OA OT IS TL DO ";
    static const char *two = "SA CN CX CV CS CP AI AB AC ";
    char c[4] = { cc[0], cc[1], ' ', 0 };
    if (strstr(none, c)) return 0;
    if (strstr(two, c)) return 2;
    return 1;
}

/* ---- external flash logs ---- */

static DWORD load_log(const char *variable, char *loaded, DWORD base, DWORD size, DWORD next)
{
    const char *path = getenv(variable);
    if (!path || !strcmp(path, loaded)) return next;
    snprintf(loaded, 512, "%s", path);
    memset(external_flash + base, 0xFF, size);
    FILE *f = fopen(path, "rb");
    if (!f) return base;
    size_t n = fread(external_flash + base, 1, size, f);
    fclose(f);
    return base + (DWORD)n;
}

static unsigned hex(const char *text, int digits)
{
    char buffer[9] = { 0 };
    memcpy(buffer, text, (size_t)digits);
    return (unsigned)strtoul(buffer, NULL, 16);
}

/* Writes n bytes as upper-case hex digits into text, which must hold 2n + 1 chars. */
static char *hex_text(const unsigned char *data, unsigned n, char *text)
{
    text[0] = 0;
    for (unsigned i = 0; i < n; i++) sprintf(text + 2 * i, "%02X", data[i]);
    return text;
}

static unsigned char *memory(unsigned location, DWORD address, DWORD count)
{
    if (location == 0) {
        if (address >= INTERNAL_BASE) address -= INTERNAL_BASE;
        return (address + count <= INTERNAL_SIZE) ? internal_flash + address : NULL;
    }
    return (address + count <= EXTERNAL_SIZE) ? external_flash + address : NULL;
}

static void log_header(const char *letters, DWORD next, DWORD begin, DWORD end)
{
    reply("%s00%08X%08X%08X", letters, next, begin, end);
}

/* ---- application: one request line ---- */

static void application_line(const char *text)
{
    size_t n = strlen(text);
    unsigned sum = 0;
    char cc[3] = { 0 }, value[97];
    if (n < 7 || text[0] != ':') return;
    for (size_t i = 1; i < n - 4; i++) sum += (unsigned char)text[i];
    if ((sum & 0xFFFF) != hex(text + n - 4, 4)) return;
    char request[1024];
    snprintf(request, sizeof request, "%.*s", (int)(n - 7), text + 3);
    const char *a = request + 3;

    if (!strncmp(request, "IVR", 3)) reply("ivr0902");
    else if (!strncmp(request, "ITR", 3)) reply("itr01");
    else if (!strncmp(request, "SNR", 3) || !strncmp(request, "SPR", 3)) {
        Setting *s = find((char[]){ request[0], request[1], a[0], a[1], 0 });
        if (s) reply("%c%cr%s", request[0] + 32, request[1] + 32, s->value);
    }
    else if (!strncmp(request, "SCW", 3) && strlen(a) == 20) {
        int s = (int)hex(a, 2) & 1;
        cal_point[s] = (int)hex(a + 2, 2) & 1;
        snprintf(cal_value[s], sizeof cal_value[s], "%.8s", a + 4);
        cal_state[s] = 1;
        reply("scwa");
    }
    else if (!strncmp(request, "SCR", 3)) {
        int s = (int)hex(a, 2) & 1;
        if (cal_state[s] == 2) {
            putf(cal_value[s], "CV%02X%02X", s, cal_point[s]);
            putf(cal_value[s], "SP%02X", s);
        }
        reply("scr%02X", cal_state[s]);
        if (cal_state[s] == 1) cal_state[s] = 2;
    }
    else if (!strcmp(request, "OS")) reply("osa");
    else if (!strcmp(request, "TG")) reply("tga");
    else if (!strncmp(request, "TA", 2)) reply("taa");
    else if (!strcmp(request, "DR")) {
        memset(external_flash, 0xFF, FAULT_BASE);
        datalog_next = 0;
        reply("dr");
    }
    else if (!strcmp(request, "FR")) {
        memset(external_flash + FAULT_BASE, 0xFF, EXTERNAL_SIZE - FAULT_BASE);
        faultlog_next = FAULT_BASE;
        reply("fr");
    }
    else if (!strcmp(request, "DI")) log_header("di", datalog_next, 0, FAULT_BASE - 1);
    else if (!strcmp(request, "FI")) log_header("fi", faultlog_next, FAULT_BASE, EXTERNAL_SIZE - 1);
    else if (!strcmp(request, "DV")) reply("dv02");
    else if (!strncmp(request, "MR", 2) && strlen(request) == 14) {
        unsigned location = hex(request + 2, 2), count = hex(request + 4, 2), n = count ? count : 256;
        DWORD address = hex(request + 6, 8);
        unsigned char *data = memory(location, address, n);
        char text[600];
        if (location > 1) reply("mr0100");
        else if (!data) reply("mr0400");
        else reply("mr00%02X%s", count, hex_text(data, n, text));
    }
    else if (!strncmp(request, "MD", 2) && strlen(request) == 20) {
        unsigned location = hex(request + 2, 2);
        DWORD start = hex(request + 4, 8), end = hex(request + 12, 8);
        unsigned char *data = memory(location, start, end - start);
        if (location > 1 || !data || end <= start) return;
        reply("mda");
        for (DWORD done = 0; done < end - start; ) {
            char text[80];
            DWORD chunk = (end - start - done) < 32 ? (end - start - done) : 32;
            reply("md%s", hex_text(data + done, chunk, text));
            done += chunk;
        }
    }
    else if (strlen(request) >= 3 && (request[2] == 'R' || request[2] == 'W')) {
        int k = 2 * key_bytes(request);
        if ((int)strlen(a) < k) return;
        char key[8];
        snprintf(key, sizeof key, "%.2s%.*s", request, k, a);
        cc[0] = (char)(request[0] + 32);
        cc[1] = (char)(request[1] + 32);
        if (request[2] == 'W') {
            snprintf(value, sizeof value, "%s", a + k);
            put(key, value);
            reply("%swa", cc);
        } else {
            Setting *s = find(key);
            if (s) reply("%sr%s", cc, s->value);
        }
    }
}

/* ---- STM32 system bootloader: one byte at a time ---- */

enum { BL_INIT, BL_COMMAND, BL_ADDRESS, BL_READ_COUNT, BL_WRITE_DATA, BL_ERASE };
static unsigned char bl_next;

static void expect(int state, size_t count)
{
    bl_state = state;
    frame_len = 0;
    frame_need = count;
}

static unsigned char xor_of(const unsigned char *data, size_t n)
{
    unsigned char x = 0;
    while (n--) x ^= *data++;
    return x;
}

static void bootloader_frame(void)
{
    static const unsigned char get_reply[] = { ACK, 0x0B, 0x22, 0x00, 0x01, 0x02, 0x11, 0x21, 0x31,
                                               0x43, 0x63, 0x73, 0x82, 0x92, ACK };
    static const unsigned char version_reply[] = { ACK, 0x22, 0x00, 0x00, ACK };
    unsigned char *f = frame, *target;
    switch (bl_state) {
    case BL_INIT:
        if (f[0] == 0x7F) { send_byte(ACK); expect(BL_COMMAND, 2); }
        else expect(BL_INIT, 1);
        return;
    case BL_COMMAND:
        expect(BL_COMMAND, 2);
        if ((unsigned char)~f[0] != f[1]) { send_byte(NACK); return; }
        switch (f[0]) {
        case 0x00: send_bytes(get_reply, sizeof get_reply); return;
        case 0x01: send_bytes(version_reply, sizeof version_reply); return;
        case 0x11: case 0x21: case 0x31: bl_next = f[0]; send_byte(ACK); expect(BL_ADDRESS, 5); return;
        case 0x43: send_byte(ACK); expect(BL_ERASE, 2); return;
        default: send_byte(NACK); return;
        }
    case BL_ADDRESS:
        bl_address = (DWORD)f[0] << 24 | (DWORD)f[1] << 16 | (DWORD)f[2] << 8 | f[3];
        if (xor_of(f, 4) != f[4] || bl_address < INTERNAL_BASE) { send_byte(NACK); expect(BL_COMMAND, 2); return; }
        send_byte(ACK);
        if (bl_next == 0x21) { mode = APP; expect(BL_COMMAND, 2); }
        else if (bl_next == 0x11) expect(BL_READ_COUNT, 2);
        else expect(BL_WRITE_DATA, 1);
        return;
    case BL_READ_COUNT:
        target = memory(0, bl_address, f[0] + 1u);
        expect(BL_COMMAND, 2);
        if ((unsigned char)~f[0] != f[1] || !target) { send_byte(NACK); return; }
        send_byte(ACK);
        send_bytes(target, f[0] + 1u);
        return;
    case BL_WRITE_DATA:
        if (frame_len == 1) { frame_need = f[0] + 3u; return; }
        target = memory(0, bl_address, f[0] + 1u);
        expect(BL_COMMAND, 2);
        if (xor_of(f, f[0] + 2u) != f[f[0] + 2] || !target) { send_byte(NACK); return; }
        memcpy(target, f + 1, f[0] + 1u);
        send_byte(ACK);
        return;
    case BL_ERASE:
        if (f[0] == 0xFF) {
            expect(BL_COMMAND, 2);
            if (f[1] != 0x00) { send_byte(NACK); return; }
            memset(internal_flash, 0xFF, INTERNAL_SIZE);
            send_byte(ACK);
            return;
        }
        if (frame_need == 2) { frame_need = f[0] + 3u; if (frame_len < frame_need) return; }
        expect(BL_COMMAND, 2);
        if (xor_of(f, f[0] + 2u) != f[f[0] + 2]) { send_byte(NACK); return; }
        for (unsigned i = 1; i <= f[0] + 1u; i++)
            if (f[i] * PAGE_SIZE < INTERNAL_SIZE) memset(internal_flash + f[i] * PAGE_SIZE, 0xFF, PAGE_SIZE);
        send_byte(ACK);
        return;
    }
}

static void bootloader_byte(unsigned char b)
{
    if (frame_len < sizeof frame) frame[frame_len++] = b;
    if (frame_len >= frame_need) bootloader_frame();
}

/* ---- the unit ---- */

static void start(void)
{
    if (started) return;
    started = 1;
    memset(internal_flash, 0xFF, sizeof internal_flash);
    memset(external_flash, 0xFF, sizeof external_flash);
    factory_settings();
}

/* The MCU leaves reset when the reset pin falls, in its bootloader if the boot pin is high. */
static void set_pins(int reset, int boot)
{
    if (reset) mode = HELD_IN_RESET;
    else if (reset_pin) {
        mode = boot ? BOOTLOADER : APP;
        line_len = 0;
        expect(BL_INIT, 1);
    }
    reset_pin = reset;
    boot_pin = boot;
}

static int valid(DWORD handle) { return handle == HANDLE && is_open; }

/* ---- driver calls ---- */

DWORD FT_CreateDeviceInfoList(DWORD *count)
{
    start();
    *count = 1;
    return FT_OK;
}

DWORD FT_GetDeviceInfoDetail(DWORD index, DWORD *flags, DWORD *type, DWORD *id, DWORD *location,
                             char *serial_number, char *text, DWORD *handle)
{
    if (index != 0) return FT_DEVICE_NOT_FOUND;
    *flags = is_open;
    *type = 5;
    *id = 0x04036001;
    *location = 0x11;
    strcpy(serial_number, serial);
    strcpy(text, description);
    *handle = is_open ? HANDLE : 0;
    return FT_OK;
}

DWORD FT_OpenEx(const char *name, DWORD flags, DWORD *handle)
{
    start();
    if ((flags == 1 && strcmp(name, serial)) || (flags == 2 && strcmp(name, description)) || flags < 1 || flags > 2)
        return FT_DEVICE_NOT_FOUND;
    if (is_open) return FT_DEVICE_NOT_OPENED;
    is_open = 1;
    *handle = HANDLE;
    datalog_next = load_log("FTD2XX_STUB_DATALOG", datalog_path, 0, FAULT_BASE, datalog_next);
    faultlog_next = load_log("FTD2XX_STUB_FAULTLOG", faultlog_path, FAULT_BASE, EXTERNAL_SIZE - FAULT_BASE, faultlog_next);
    return FT_OK;
}

DWORD FT_Close(DWORD handle)
{
    if (!valid(handle)) return FT_INVALID_HANDLE;
    is_open = 0;
    return FT_OK;
}

DWORD FT_GetDeviceInfo(DWORD handle, DWORD *type, DWORD *id, char *serial_number, char *text, void *unused)
{
    if (!valid(handle)) return FT_INVALID_HANDLE;
    *type = 5;
    *id = 0x04036001;
    strcpy(serial_number, serial);
    strcpy(text, description);
    return FT_OK;
}

DWORD FT_SetDataCharacteristics(DWORD handle, UCHAR bits, UCHAR stop, UCHAR parity) { return valid(handle) ? FT_OK : FT_INVALID_HANDLE; }
DWORD FT_SetBaudRate(DWORD handle, DWORD baud) { return valid(handle) ? FT_OK : FT_INVALID_HANDLE; }
DWORD FT_SetFlowControl(DWORD handle, WORD flow, UCHAR on, UCHAR off) { return valid(handle) ? FT_OK : FT_INVALID_HANDLE; }
DWORD FT_SetTimeouts(DWORD handle, DWORD read, DWORD write) { return valid(handle) ? FT_OK : FT_INVALID_HANDLE; }
DWORD FT_SetBreakOn(DWORD handle) { return valid(handle) ? FT_OK : FT_INVALID_HANDLE; }
DWORD FT_SetBreakOff(DWORD handle) { return valid(handle) ? FT_OK : FT_INVALID_HANDLE; }

DWORD FT_Purge(DWORD handle, DWORD mask)
{
    if (!valid(handle)) return FT_INVALID_HANDLE;
    if (mask & 1) rx_len = rx_pos = 0;
    return FT_OK;
}

DWORD FT_GetQueueStatus(DWORD handle, DWORD *count)
{
    if (!valid(handle)) return FT_INVALID_HANDLE;
    *count = (DWORD)(rx_len - rx_pos);
    return FT_OK;
}

DWORD FT_Write(DWORD handle, const unsigned char *data, DWORD count, DWORD *written)
{
    if (!valid(handle)) return FT_INVALID_HANDLE;
    for (DWORD i = 0; i < count; i++) {
        if (mode == BOOTLOADER) bootloader_byte(data[i]);
        else if (mode == APP && data[i] == ':') {
            line[0] = ':';
            line_len = 1;
        }
        else if (mode == APP && data[i] == '\r') {
            line[line_len] = 0;
            application_line(line);
            line_len = 0;
        }
        else if (mode == APP && data[i] != '\n' && line_len < sizeof line - 1) line[line_len++] = (char)data[i];
    }
    *written = count;
    return FT_OK;
}

/* Hands back what the unit has sent, and 0 bytes at once when it has sent nothing. */
DWORD FT_Read(DWORD handle, unsigned char *data, DWORD count, DWORD *read)
{
    if (!valid(handle)) return FT_INVALID_HANDLE;
    DWORD n = (DWORD)(rx_len - rx_pos) < count ? (DWORD)(rx_len - rx_pos) : count;
    memcpy(data, rx + rx_pos, n);
    rx_pos += n;
    *read = n;
    return FT_OK;
}

/* CBUS bit-bang: the upper nibble of mask sets the directions, the lower the levels of CBUS0
 * (reset) and CBUS1 (boot). Mode 0 hands the pins back to their EEPROM function. */
DWORD FT_SetBitMode(DWORD handle, UCHAR mask, UCHAR bit_mode)
{
    if (!valid(handle)) return FT_INVALID_HANDLE;
    if (bit_mode == 0x20) set_pins((mask & 0x10) && (mask & 0x01), (mask & 0x20) && (mask & 0x02));
    else set_pins(0, 0);
    return FT_OK;
}

DWORD FT_EE_Program(DWORD handle, const FT_PROGRAM_DATA *data)
{
    if (!valid(handle)) return FT_INVALID_HANDLE;
    snprintf(eeprom_serial, sizeof eeprom_serial, "%s", data->SerialNumber ? data->SerialNumber : "");
    snprintf(eeprom_description, sizeof eeprom_description, "%s", data->Description ? data->Description : "");
    return FT_OK;
}

/* The chip re-enumerates with what its EEPROM now says, and the open handle is gone. */
DWORD FT_CyclePort(DWORD handle)
{
    if (!valid(handle)) return FT_INVALID_HANDLE;
    if (eeprom_serial[0]) strcpy(serial, eeprom_serial);
    if (eeprom_description[0]) strcpy(description, eeprom_description);
    is_open = 0;
    return FT_OK;
}
