/*
 * Stands in for Windows' kernel32 on other systems: only SetThreadExecutionState, which keeps the
 * calling thread's execution state and returns the previous one. A call with ES_CONTINUOUS replaces
 * the kept state; a call without it only resets the idle timer once and leaves the state as it is.
 */
#define ES_CONTINUOUS 0x80000000u

static __thread unsigned int state = ES_CONTINUOUS;

unsigned int SetThreadExecutionState(unsigned int flags) {
    unsigned int previous = state;
    if (flags & ES_CONTINUOUS)
        state = flags;
    return previous;
}
