/* A stand-in for Windows itself (kernel32 SetThreadExecutionState, user32 SendInput).
   This system gives the game no standby or screensaver control, so the calls simply return
   instead of throwing under Mono. */

static unsigned int state;

/* Records the flags and returns the previous state (0 the first time). */
unsigned int SetThreadExecutionState(unsigned int esFlags)
{
    unsigned int previous = state;
    state = esFlags;
    return previous;
}

/* Sends nothing. */
void SendInput(int nInputs, void *pInputs, int cbSize)
{
    (void)nInputs; (void)pInputs; (void)cbSize;
}
