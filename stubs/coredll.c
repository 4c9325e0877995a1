/*
 * Stand-in for the Windows CE core library (coredll.dll) that silent mode calls to wait for the
 * shell. There is no shell here, so the ShellReady event counts as signalled.
 * Built as libcoredll.so, which Mono loads for "coredll.dll" through LD_LIBRARY_PATH.
 */
#include <stdint.h>

static int shell_ready_event;

void *CreateEvent(void *event_attributes, int manual_reset, int initial_state, const void *name)
{
    return &shell_ready_event;
}

int32_t WaitForSingleObject(void *handle, int32_t milliseconds)
{
    return 0; /* WAIT_OBJECT_0 */
}

int CloseHandle(void *handle)
{
    return 1;
}
