/* Stand-in for the relay board's native library, mxrelay.dll: these machines have no relay board.
   Four relays, 0 to 3, all off at first. Their states are kept in the file named by MXRELAY_STATE,
   else /tmp/mxrelay.state, so that a later run of the program sees an earlier set. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define RELAYS 4

static const char *state_path(void)
{
    const char *path = getenv("MXRELAY_STATE");
    return path ? path : "/tmp/mxrelay.state";
}

static void load_states(char states[RELAYS])
{
    FILE *file = fopen(state_path(), "rb");
    memset(states, '0', RELAYS);
    if (file)
    {
        fread(states, 1, RELAYS, file);
        fclose(file);
    }
}

int GetRelayData(int port)
{
    char states[RELAYS];
    if (port < 0 || port >= RELAYS)
        return -1;
    load_states(states);
    return states[port] == '1';
}

int SetRelayData(int port, int mode)
{
    char states[RELAYS];
    FILE *file;
    if (port < 0 || port >= RELAYS || (mode != 0 && mode != 1))
        return -1;
    load_states(states);
    states[port] = (char)('0' + mode);
    file = fopen(state_path(), "wb");
    if (!file)
        return -1;
    fwrite(states, 1, RELAYS, file);
    fclose(file);
    return 0;
}
