/*
 * Stand-in for the device library PACSDK.dll, for running the PACNET library on this machine.
 * On the device the real library takes its place. It keeps the registry as a tree in memory
 * (saved to PACSDK.reg in the working folder), SRAM, EEPROM and NVRAM as arrays, the SD card as
 * the folder sdcard in the working folder, the slot interrupts' settings and callbacks, and the
 * last error of each thread. stub_RaiseSlotInterrupt plays the signal of an I/O module.
 * Strings are NUL-terminated UTF-16, as PACNET marshals them; bool is a 32-bit int.
 */
#define _GNU_SOURCE
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

typedef int32_t BOOL;

enum { PKT_NONE, PKT_KEY, PKT_STRING, PKT_DWORD };
enum { PAC_MEM_SRAM, PAC_MEM_EEPROM, PAC_MEM_NVRAM };
enum {
    PAC_ERR_SLOT_REGISTERED = 0x10001,
    PAC_ERR_SLOT_NOT_REGISTERED = 0x10002,
    PAC_ERR_INVALID_SLOT_NUMBER = 0x10008,
    PAC_ERR_EEP_INVALID_ADDRESS = 0x11001,
    PAC_ERR_SRAM_INVALID_ADDRESS = 0x11002,
    PAC_ERR_MEMORY_INVALID_TYPE = 0x11003,
    PAC_ERR_NVRAM_INVALID_ADDRESS = 0x11004,
    PAC_ERR_EEP_WRITE_PROTECT = 0x11005,
};

#define REG_FILE "PACSDK.reg"
#define SD_CARD "sdcard"

/* ***** Strings ***** */

/* A UTF-16 string, up to its NUL or max units, as a new UTF-8 string. */
static char *utf8(const uint16_t *s, uint32_t max)
{
    uint32_t n = 0, i;
    char *out, *p;
    while (n < max && s[n]) n++;
    out = p = malloc(3 * (size_t)n + 1);
    for (i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c < 0x80) {
            *p++ = c;
        } else if (c < 0x800) {
            *p++ = 0xC0 | c >> 6;
            *p++ = 0x80 | (c & 0x3F);
        } else if (c < 0x10000) {
            *p++ = 0xE0 | c >> 12;
            *p++ = 0x80 | (c >> 6 & 0x3F);
            *p++ = 0x80 | (c & 0x3F);
        } else {
            *p++ = 0xF0 | c >> 18;
            *p++ = 0x80 | (c >> 12 & 0x3F);
            *p++ = 0x80 | (c >> 6 & 0x3F);
            *p++ = 0x80 | (c & 0x3F);
        }
    }
    *p = 0;
    return out;
}

/* Writes a UTF-8 string into out as UTF-16, at most max units with the NUL. */
static void utf16(const char *s, uint16_t *out, uint32_t max)
{
    const unsigned char *p = (const unsigned char *)s;
    uint32_t n = 0;
    if (max == 0) return;
    while (*p) {
        uint32_t c = *p++;
        int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        if (more) c &= 0x3F >> more;
        while (more-- > 0 && *p) c = c << 6 | (*p++ & 0x3F);
        if (n + (c >= 0x10000) + 1 >= max) break;
        if (c >= 0x10000) {
            c -= 0x10000;
            out[n++] = 0xD800 | c >> 10;
            out[n++] = 0xDC00 | (c & 0x3FF);
        } else {
            out[n++] = c;
        }
    }
    out[n] = 0;
}

/* ***** Last error ***** */

static __thread uint32_t last_error;

static const struct { uint32_t code; const char *text; } messages[] = {
    { 0x00000, "Executed successfully" },
    { 0x00001, "Unknown error" },
    { 0x10001, "The assigned slot was already registered" },
    { 0x10002, "The assigned slot was not registered" },
    { 0x10003, "The module in the assigned slot is not defined in the library" },
    { 0x10004, "The MAC address is invalid" },
    { 0x10005, "The COM port number is invalid" },
    { 0x10006, "The function is not supported" },
    { 0x10007, "The module does not exist" },
    { 0x10008, "The slot number is invalid" },
    { 0x11001, "The EEPROM address is invalid" },
    { 0x11002, "The SRAM address is invalid" },
    { 0x11003, "The memory type is invalid" },
    { 0x11004, "The NVRAM address is invalid" },
    { 0x11005, "The EEPROM is write-protected" },
    { 0x11006, "Writing to the EEPROM failed" },
    { 0x11007, "Reading from the EEPROM failed" },
    { 0x12001, "The watchdog timeout value is invalid" },
    { 0x12002, "The watchdog function does not exist or is not supported" },
    { 0x12003, "The watchdog base address has not been set" },
    { 0x13001, "Creating the interrupt event failed" },
    { 0x14001, "The module failed to check the packet" },
    { 0x14002, "Timed out after sending the command" },
    { 0x14003, "The response of the module is invalid" },
    { 0x14004, "The value is below the input range" },
    { 0x14005, "The value is above the input range" },
    { 0x14006, "Opening the communication port failed" },
    { 0x14007, "Getting the communication port status failed" },
    { 0x14008, "The value or its length is invalid" },
    { 0x14009, "The internal buffer overflowed" },
    { 0x15001, "The command is not supported by the module" },
    { 0x15002, "The module ID is not correct or the module does not exist" },
    { 0x15003, "The slot number is not correct" },
    { 0x15004, "The channel number is not correct" },
    { 0x15005, "The gain value is not correct" },
    { 0x15006, "The interrupt mode data is not correct" },
    { 0x15007, "The value exceeds the range that the module can read" },
    { 0x15008, "A command set a value of a read-only channel" },
    { 0x1500A, "The value of the DO channel can't be overwritten" },
    { 0x1500B, "The value of the AO channel can't be overwritten" },
    { 0x16001, "The assigned timebase has been registered" },
    { 0x16002, "The assigned timebase has not been registered" },
};

void pac_SetLastError(uint32_t code) { last_error = code; }

void pac_ClearLastError(void) { last_error = 0; }

uint32_t pac_GetLastError(void) { return last_error; }

void pac_GetErrorMessage(uint32_t dwMessageID, uint16_t *lpBuffer)
{
    const char *text = "Unknown error";
    size_t i;
    for (i = 0; i < sizeof messages / sizeof messages[0]; i++)
        if (messages[i].code == dwMessageID) text = messages[i].text;
    utf16(text, lpBuffer, 128);
}

/* ***** Registry ***** */

/* A key, or a value of type PKT_STRING or PKT_DWORD. A key's children are in the order made. */
struct node {
    char *name;
    int type;
    char *str;
    uint32_t dword;
    struct node *child, *next;
};

static struct node root = { .type = PKT_KEY };
static int loaded;
static void load(void);

/* The root of the registry, read from REG_FILE the first time. */
static struct node *registry(void)
{
    if (!loaded) {
        loaded = 1;
        load();
    }
    return &root;
}

/* The link in key k to its child of that name (len bytes) and kind; it holds NULL when none is. */
static struct node **link_to(struct node *k, const char *name, size_t len, int is_key)
{
    struct node **l = &k->child;
    while (*l && (((*l)->type == PKT_KEY) != is_key || strncmp((*l)->name, name, len) || (*l)->name[len]))
        l = &(*l)->next;
    return l;
}

/* The key at a path of names joined by backslashes, with the missing keys made when create is set. */
static struct node *key_at(const char *path, int create)
{
    struct node *k = registry();
    while (k && *path) {
        size_t len = strcspn(path, "\\");
        if (len) {
            struct node **l = link_to(k, path, len, 1);
            if (!*l && create) {
                *l = calloc(1, sizeof **l);
                (*l)->name = strndup(path, len);
                (*l)->type = PKT_KEY;
            }
            k = *l;
        }
        path += len + (path[len] != 0);
    }
    return k;
}

/* The link to the key or value that a path names, in its parent key; NULL when that key is not there. */
static struct node **link_at(const char *path, int is_key)
{
    const char *sep = strrchr(path, '\\'), *name = sep ? sep + 1 : path;
    char *parent = strndup(path, sep ? (size_t)(sep - path) : 0);
    struct node *k = key_at(parent, 0);
    free(parent);
    return k ? link_to(k, name, strlen(name), is_key) : NULL;
}

/* The value at a path, made when it is not there; NULL when its key is not there. */
static struct node *value_at(const char *path)
{
    struct node **l = link_at(path, 0);
    if (l && !*l) {
        const char *sep = strrchr(path, '\\');
        *l = calloc(1, sizeof **l);
        (*l)->name = strdup(sep ? sep + 1 : path);
    }
    return l ? *l : NULL;
}

static void drop(struct node *n)
{
    while (n->child) {
        struct node *c = n->child;
        n->child = c->next;
        drop(c);
    }
    free(n->name);
    free(n->str);
    free(n);
}

/* Writes s with %, tab and line ends as %XX, so that each entry of REG_FILE stays one line. */
static void put(FILE *f, const char *s)
{
    for (; *s; s++)
        if (strchr("%\t\r\n", *s)) fprintf(f, "%%%02X", *s);
        else fputc(*s, f);
}

static void unescape(char *s)
{
    char *out = s;
    unsigned c;
    for (; *s; s++, out++) {
        if (*s == '%' && sscanf(s + 1, "%2x", &c) == 1) {
            *out = c;
            s += 2;
        } else {
            *out = *s;
        }
    }
    *out = 0;
}

/* Writes the keys and values below k, one a line: type letter, path, and the value's data. */
static void save(FILE *f, struct node *k, const char *path)
{
    struct node *c;
    for (c = k->child; c; c = c->next) {
        char *sub = malloc(strlen(path) + strlen(c->name) + 2);
        sprintf(sub, "%s%s%s", path, *path ? "\\" : "", c->name);
        fprintf(f, "%c\t", "NKSD"[c->type]);
        put(f, sub);
        if (c->type == PKT_STRING) {
            fputc('\t', f);
            put(f, c->str);
        }
        if (c->type == PKT_DWORD) fprintf(f, "\t%u", c->dword);
        fputc('\n', f);
        if (c->type == PKT_KEY) save(f, c, sub);
        free(sub);
    }
}

static void load(void)
{
    FILE *f = fopen(REG_FILE, "r");
    char *line = NULL, *data;
    size_t cap = 0;
    struct node *v;
    if (!f) return;
    while (getline(&line, &cap, f) > 2) {
        line[strcspn(line, "\n")] = 0;
        if ((data = strchr(line + 2, '\t'))) *data++ = 0;
        unescape(line + 2);
        if (line[0] == 'K') key_at(line + 2, 1);
        if (!data || !(v = value_at(line + 2))) continue;
        unescape(data);
        v->type = line[0] == 'S' ? PKT_STRING : PKT_DWORD;
        if (v->type == PKT_STRING) v->str = strdup(data);
        else v->dword = strtoul(data, NULL, 10);
    }
    free(line);
    fclose(f);
}

/* Whether a key is at a path, made with the missing keys above it when create is set. */
static BOOL has_key(const uint16_t *KeyName, int create)
{
    char *path = utf8(KeyName, UINT32_MAX);
    struct node *k = key_at(path, create);
    free(path);
    return k != NULL;
}

static uint32_t count(const uint16_t *KeyName, int keys)
{
    char *path = utf8(KeyName, UINT32_MAX);
    struct node *k = key_at(path, 0), *c;
    uint32_t n = 0;
    for (c = k ? k->child : NULL; c; c = c->next) n += (c->type == PKT_KEY) == keys;
    free(path);
    return n;
}

static BOOL name_by_index(const uint16_t *KeyName, uint32_t dwIndex, uint16_t *lpName, int keys)
{
    char *path = utf8(KeyName, UINT32_MAX);
    struct node *c = key_at(path, 0);
    for (c = c ? c->child : NULL; c; c = c->next)
        if ((c->type == PKT_KEY) == keys && dwIndex-- == 0) break;
    free(path);
    if (c) utf16(c->name, lpName, UINT32_MAX);
    return c != NULL;
}

static BOOL delete(const uint16_t *KeyName, int is_key)
{
    char *path = utf8(KeyName, UINT32_MAX);
    struct node **l = link_at(path, is_key), *n = l ? *l : NULL;
    free(path);
    if (n) {
        *l = n->next;
        drop(n);
    }
    return n != NULL;
}

/* The value at a path when it is of that type, else NULL. */
static struct node *typed_value(const uint16_t *KeyName, int type)
{
    char *path = utf8(KeyName, UINT32_MAX);
    struct node **l = link_at(path, 0);
    free(path);
    return l && *l && (*l)->type == type ? *l : NULL;
}

/* The value at a path made or emptied for new data of that type; NULL when its key is not there. */
static struct node *new_value(const uint16_t *KeyName, int type)
{
    char *path = utf8(KeyName, UINT32_MAX);
    struct node *v = value_at(path);
    free(path);
    if (v) {
        free(v->str);
        v->str = NULL;
        v->type = type;
    }
    return v;
}

uint32_t pac_RegCountKey(const uint16_t *KeyName) { return count(KeyName, 1); }

uint32_t pac_RegCountValue(const uint16_t *KeyName) { return count(KeyName, 0); }

BOOL pac_RegCreateKey(const uint16_t *KeyName) { return has_key(KeyName, 1); }

BOOL pac_RegDeleteKey(const uint16_t *KeyName) { return delete(KeyName, 1); }

BOOL pac_RegDeleteValue(const uint16_t *KeyName) { return delete(KeyName, 0); }

uint32_t pac_RegGetDWORD(const uint16_t *KeyName)
{
    struct node *v = typed_value(KeyName, PKT_DWORD);
    return v ? v->dword : 0;
}

BOOL pac_RegGetKeyByIndex(const uint16_t *KeyName, uint32_t dwIndex, uint16_t *lpName)
{
    return name_by_index(KeyName, dwIndex, lpName, 1);
}

uint32_t pac_RegGetKeyInfo(const uint16_t *KeyName)
{
    char *path = utf8(KeyName, UINT32_MAX);
    struct node **l = link_at(path, 0);
    uint32_t type = key_at(path, 0) ? PKT_KEY : l && *l ? (*l)->type : PKT_NONE;
    free(path);
    return type;
}

BOOL pac_RegGetString(const uint16_t *KeyName, uint16_t *lpData, uint32_t dwLength)
{
    struct node *v = typed_value(KeyName, PKT_STRING);
    if (v) utf16(v->str, lpData, dwLength);
    return v != NULL;
}

BOOL pac_RegGetValueByIndex(const uint16_t *KeyName, uint32_t dwIndex, uint16_t *lpName)
{
    return name_by_index(KeyName, dwIndex, lpName, 0);
}

BOOL pac_RegKeyExist(const uint16_t *KeyName) { return has_key(KeyName, 0); }

BOOL pac_RegSave(const uint16_t *KeyName)
{
    FILE *f;
    if (!pac_RegKeyExist(KeyName) || !(f = fopen(REG_FILE, "w"))) return 0;
    save(f, registry(), "");
    return fclose(f) == 0;
}

BOOL pac_RegSetString(const uint16_t *KeyName, const uint16_t *assignStr, uint32_t dwLength)
{
    struct node *v = new_value(KeyName, PKT_STRING);
    if (v) v->str = utf8(assignStr, dwLength);
    return v != NULL;
}

BOOL pac_RegSetDWORD(const uint16_t *KeyName, uint32_t assignStr)
{
    struct node *v = new_value(KeyName, PKT_DWORD);
    if (v) v->dword = assignStr;
    return v != NULL;
}

/* ***** Memory ***** */

static uint8_t sram[512 * 1024], eeprom[16 * 1024], nvram[32];
static int eeprom_writable;

/* The memory of a PAC_MEM_* type and its size; NULL and 0 with PAC_ERR_MEMORY_INVALID_TYPE for another. */
static uint8_t *memory(int32_t mem_type, uint32_t *size)
{
    switch (mem_type) {
    case PAC_MEM_SRAM: *size = sizeof sram; return sram;
    case PAC_MEM_EEPROM: *size = sizeof eeprom; return eeprom;
    case PAC_MEM_NVRAM: *size = sizeof nvram; return nvram;
    }
    *size = 0;
    last_error = PAC_ERR_MEMORY_INVALID_TYPE;
    return NULL;
}

/* The bytes from address to address + dwLength of a memory; NULL with the error when they pass it. */
static uint8_t *span(uint32_t address, uint32_t dwLength, int32_t mem_type)
{
    static const uint32_t invalid_address[] = {
        PAC_ERR_SRAM_INVALID_ADDRESS, PAC_ERR_EEP_INVALID_ADDRESS, PAC_ERR_NVRAM_INVALID_ADDRESS
    };
    uint32_t size;
    uint8_t *mem = memory(mem_type, &size);
    if (!mem) return NULL;
    if ((uint64_t)address + dwLength > size) {
        last_error = invalid_address[mem_type];
        return NULL;
    }
    return mem + address;
}

uint32_t pac_GetMemorySize(int32_t mem_type)
{
    uint32_t size;
    memory(mem_type, &size);
    return size;
}

BOOL pac_ReadMemory(uint32_t address, uint8_t *lpBuffer, uint32_t dwLength, int32_t mem_type)
{
    uint8_t *at = span(address, dwLength, mem_type);
    if (at) memcpy(lpBuffer, at, dwLength);
    return at != NULL;
}

BOOL pac_WriteMemory(uint32_t address, const uint8_t *lpBuffer, uint32_t dwLength, int32_t mem_type)
{
    uint8_t *at = span(address, dwLength, mem_type);
    if (at && mem_type == PAC_MEM_EEPROM && !eeprom_writable) {
        last_error = PAC_ERR_EEP_WRITE_PROTECT;
        return 0;
    }
    if (at) memcpy(at, lpBuffer, dwLength);
    return at != NULL;
}

void pac_EnableEEPROM(BOOL bEnable) { eeprom_writable = bEnable; }

/* ***** SD card ***** */

static char *mounted; /* the name the card is mounted under, NULL when it is not */

BOOL pac_SDExists(void)
{
    struct stat st;
    return stat(SD_CARD, &st) == 0 && S_ISDIR(st.st_mode);
}

BOOL pac_SDMount(const uint16_t *szPartitionName)
{
    char *card = realpath(SD_CARD, NULL), *name = utf8(szPartitionName, UINT32_MAX);
    BOOL done = card && pac_SDExists() && symlink(card, name) == 0;
    free(card);
    if (done) {
        free(mounted);
        mounted = name;
    } else {
        free(name);
    }
    return done;
}

BOOL pac_SDOnside(void) { return pac_SDExists() && mounted; }

BOOL pac_SDUnmount(void)
{
    if (!mounted) return 0;
    unlink(mounted);
    free(mounted);
    mounted = NULL;
    return 1;
}

/* ***** Slot interrupts ***** */

static struct slot {
    uint32_t id;
    void *event;
    int32_t type, priority;
    int (*callback)(void);
    int enabled, pending;
} slots[9];

/* Slot 1 to 8, or NULL with PAC_ERR_INVALID_SLOT_NUMBER. */
static struct slot *slot_at(uint8_t slot)
{
    if (slot >= 1 && slot <= 8) return &slots[slot];
    last_error = PAC_ERR_INVALID_SLOT_NUMBER;
    return NULL;
}

BOOL pac_InterruptInitialize(uint8_t slot)
{
    struct slot *s = slot_at(slot);
    if (s) {
        s->id = 0x100 + slot;
        s->event = s;
    }
    return s != NULL;
}

uint32_t pac_GetSlotInterruptID(uint8_t slot)
{
    struct slot *s = slot_at(slot);
    return s ? s->id : 0;
}

void *pac_GetSlotInterruptEvent(uint8_t slot)
{
    struct slot *s = slot_at(slot);
    return s ? s->event : NULL;
}

void pac_SetSlotInterruptEvent(uint8_t slot, void *hEvent)
{
    struct slot *s = slot_at(slot);
    if (s) s->event = hEvent;
}

BOOL pac_SetTriggerType(uint8_t slot, int32_t iType)
{
    struct slot *s = slot_at(slot);
    if (!s || iType < 0 || iType > 2) return 0;
    s->type = iType;
    return 1;
}

BOOL pac_SetSlotInterruptPriority(uint8_t slot, int32_t nPriority)
{
    struct slot *s = slot_at(slot);
    if (s) s->priority = nPriority;
    return s != NULL;
}

BOOL pac_RegisterSlotInterrupt(uint8_t slot, int (*f)(void))
{
    struct slot *s = slot_at(slot);
    if (!s) return 0;
    if (s->callback) {
        last_error = PAC_ERR_SLOT_REGISTERED;
        return 0;
    }
    s->callback = f;
    return 1;
}

BOOL pac_UnregisterSlotInterrupt(uint8_t slot)
{
    struct slot *s = slot_at(slot);
    if (!s) return 0;
    if (!s->callback) {
        last_error = PAC_ERR_SLOT_NOT_REGISTERED;
        return 0;
    }
    s->callback = NULL;
    return 1;
}

void pac_EnableSlotInterrupt(uint8_t slot, BOOL bEnable)
{
    struct slot *s = slot_at(slot);
    if (s) s->enabled = bEnable;
}

void pac_InterruptDone(uint8_t slot)
{
    struct slot *s = slot_at(slot);
    if (s) s->pending = 0;
}

/* The module's signal: calls the slot's callback when it is ready, enabled, registered and acknowledged. */
BOOL stub_RaiseSlotInterrupt(uint8_t slot)
{
    struct slot *s = slot_at(slot);
    if (!s || !s->id || !s->enabled || !s->callback || s->pending) return 0;
    s->pending = 1;
    s->callback();
    return 1;
}
