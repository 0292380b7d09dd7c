/*
 * Stand-in for the MIDI output device of winmm.dll, for machines without Windows or a MIDI device.
 * It offers one output device. Each short message sent to it appends a line to the file that the
 * environment variable ELVELIO_MIDI_LOG names: the milliseconds since the device was opened, the
 * device number and the message bytes in hexadecimal. Without the variable messages are dropped.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define NAME "MIDI Log (stand-in)"

/* The layout of MIDIOUTCAPSW; names are UTF-16. */
typedef struct {
	uint16_t mid, pid;
	uint32_t driver_version;
	uint16_t name[32];
	uint16_t technology, voices, notes, channel_mask;
	uint32_t support;
} midi_out_caps;

static double opened_at;

static double now_ms(void)
{
	struct timespec ts;
	clock_gettime(CLOCK_MONOTONIC, &ts);
	return ts.tv_sec * 1000.0 + ts.tv_nsec / 1000000.0;
}

uint32_t midiOutGetNumDevs(void)
{
	return 1;
}

uint32_t midiOutGetDevCapsW(uintptr_t id, midi_out_caps *caps, uint32_t size)
{
	if (id != 0 || size < sizeof(midi_out_caps))
		return 2; /* MMSYSERR_BADDEVICEID */
	memset(caps, 0, sizeof(midi_out_caps));
	for (size_t i = 0; i < strlen(NAME); i++)
		caps->name[i] = (uint16_t)NAME[i];
	caps->channel_mask = 0xFFFF;
	return 0;
}

/* The handle is the device number plus one, so that it is never null. */
uint32_t midiOutOpen(uintptr_t *handle, uint32_t id, uintptr_t callback, uintptr_t instance, uint32_t flags)
{
	if (id != 0)
		return 2;
	*handle = id + 1;
	opened_at = now_ms();
	return 0;
}

uint32_t midiOutShortMsg(uintptr_t handle, uint32_t message)
{
	const char *path = getenv("ELVELIO_MIDI_LOG");
	if (handle == 0)
		return 5; /* MMSYSERR_INVALHANDLE */
	if (path == NULL || *path == '\0')
		return 0;
	FILE *log = fopen(path, "a");
	if (log == NULL)
		return 0;
	fprintf(log, "%.0f %lu %02X %02X %02X\n", now_ms() - opened_at, (unsigned long)(handle - 1),
		message & 0xFF, (message >> 8) & 0xFF, (message >> 16) & 0xFF);
	fclose(log);
	return 0;
}

uint32_t midiOutReset(uintptr_t handle)
{
	return handle == 0 ? 5 : 0;
}

uint32_t midiOutClose(uintptr_t handle)
{
	return handle == 0 ? 5 : 0;
}
