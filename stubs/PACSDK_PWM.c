/*
 * Stand-in for PACSDK_PWM.dll, the library of the PWM output module, for running the PACNET
 * library on this machine. On the device the real library takes its place. It keeps one module
 * for each slot 0 to 7, whatever the port handle, with four channels whose settings start at 0.
 * SavePWMConfig writes a module to PACSDK_PWM.cfg in the working folder, and the stand-in reads
 * that file when it loads, as the module's start states at power-on. Nothing is wired to the DI
 * inputs, so they read 0. bool is a 32-bit int.
 */
#include <limits.h>
#include <stdint.h>
#include <stdio.h>

typedef int32_t BOOL;

#define CFG_FILE "PACSDK_PWM.cfg"

struct channel {
    float duty;
    uint32_t freq;
    int32_t mode, count;
    int16_t trigger, sync, running;
};

static struct channel modules[8][4];

__attribute__((constructor)) static void load(void)
{
    FILE *f = fopen(CFG_FILE, "rb");
    if (f) {
        fread(modules, 1, sizeof modules, f);
        fclose(f);
    }
}

/* Channel chIndex (1 to 4) of the module in slot (0 to 7), or NULL. */
static struct channel *channel(int32_t slot, int16_t chIndex)
{
    return slot >= 0 && slot < 8 && chIndex >= 1 && chIndex <= 4 ? &modules[slot][chIndex - 1] : NULL;
}

/* Exports pac_SetPWM<Name>, which keeps a channel's value in field when it is from min to max,
 * and pac_GetPWM<Name>, which gives back what was kept. */
#define CHANNEL_SETTING(Name, field, type, min, max)                                \
    BOOL pac_SetPWM##Name(void *port, int32_t slot, int16_t chIndex, type value)    \
    {                                                                               \
        struct channel *c = channel(slot, chIndex);                                 \
        if (!c || !(value >= min && value <= max)) return 0;                        \
        c->field = value;                                                           \
        return 1;                                                                   \
    }                                                                               \
    BOOL pac_GetPWM##Name(void *port, int32_t slot, int16_t chIndex, type *value)   \
    {                                                                               \
        struct channel *c = channel(slot, chIndex);                                 \
        if (c) *value = c->field;                                                   \
        return c != NULL;                                                           \
    }

CHANNEL_SETTING(Duty, duty, float, 0, 100)
CHANNEL_SETTING(Frequency, freq, uint32_t, 0, 10000)
CHANNEL_SETTING(Mode, mode, int32_t, 0, 3)
CHANNEL_SETTING(DITriggerConfig, trigger, int16_t, 0, 4)
CHANNEL_SETTING(SynChannel, sync, int16_t, 0, 1)
CHANNEL_SETTING(PulseCount, count, int32_t, 0, INT_MAX - 1)

/* Starts (1) or stops (0) the output of every channel of the module, or of its synchronized ones. */
static BOOL start(int32_t slot, int16_t enStatus, int synchronized_only)
{
    int i;
    if (!channel(slot, 1) || enStatus < 0 || enStatus > 1) return 0;
    for (i = 0; i < 4; i++)
        if (!synchronized_only || modules[slot][i].sync) modules[slot][i].running = enStatus;
    return 1;
}

BOOL pac_SetPWMStart(void *port, int32_t slot, int16_t enStatus) { return start(slot, enStatus, 0); }

BOOL pac_SyncPWMStart(void *port, int32_t slot, int16_t enStatus) { return start(slot, enStatus, 1); }

/* Writes the module's channels at its place in CFG_FILE, keeping what other slots saved there. */
BOOL pac_SavePWMConfig(void *port, int32_t slot)
{
    FILE *f;
    BOOL done;
    if (!channel(slot, 1)) return 0;
    if (!(f = fopen(CFG_FILE, "r+b")) && !(f = fopen(CFG_FILE, "w+b"))) return 0;
    done = fseek(f, slot * (long)sizeof modules[slot], SEEK_SET) == 0
        && fwrite(modules[slot], sizeof modules[slot], 1, f) == 1;
    return fclose(f) == 0 && done;
}

BOOL pac_GetPWMDIOStatus(void *port, int32_t slot, uint8_t *pwmBitArr, uint8_t *diBitArr)
{
    int i;
    if (!channel(slot, 1)) return 0;
    for (i = 0; i < 4; i++) {
        pwmBitArr[i] = modules[slot][i].running;
        diBitArr[i] = 0;
    }
    return 1;
}
