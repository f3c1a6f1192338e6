/* Stand-in for kernel32.dll's SetThreadExecutionState, the one Windows call of the main form,
   for running under Mono: mapped to this library by the <dllmap> in the program's app.config.
   Like the real call it keeps the thread's execution state and returns the previous one
   (ES_CONTINUOUS at the start), or 0 for flags it does not know. */
#define ES_AWAYMODE_REQUIRED 0x00000040u
#define ES_CONTINUOUS 0x80000000u
#define ES_DISPLAY_REQUIRED 0x00000002u
#define ES_SYSTEM_REQUIRED 0x00000001u

static __thread unsigned int state = ES_CONTINUOUS;

unsigned int SetThreadExecutionState(unsigned int flags)
{
    unsigned int previous = state;
    if (flags & ~(ES_AWAYMODE_REQUIRED | ES_CONTINUOUS | ES_DISPLAY_REQUIRED | ES_SYSTEM_REQUIRED))
        return 0;
    if (flags & ES_CONTINUOUS)
        state = flags;
    return previous;
}
