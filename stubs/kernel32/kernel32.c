/* Stand-in for Windows' kernel32.dll, which this machine lacks: only SetLocalTime, which
 * SyncServerTime.SetDate calls. It sets nothing: the machine's clock is not this library's to
 * change here. It writes the time it was asked to set to standard error and answers as
 * SetLocalTime would: non-zero only for a real date and time whose dayOfWeek is that date's. */
#include <stdio.h>

typedef struct
{
    short year, month, dayOfWeek, day, hour, minute, second, milliseconds;
} SYSTEMTIME;

static int days_in_month(int year, int month)
{
    static const int days[] = {31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31};
    int leap = (year % 4 == 0 && year % 100 != 0) || year % 400 == 0;
    return days[month - 1] + (month == 2 && leap);
}

/* 0 for Sunday, as SYSTEMTIME counts. */
static int weekday(int year, int month, int day)
{
    static const int offsets[] = {0, 3, 2, 5, 0, 3, 5, 1, 4, 6, 2, 4};
    if (month < 3)
        year -= 1;
    return (year + year / 4 - year / 100 + year / 400 + offsets[month - 1] + day) % 7;
}

int SetLocalTime(const SYSTEMTIME *time)
{
    fprintf(stderr, "SetLocalTime: %04d-%02d-%02d %02d:%02d:%02d.%03d (day of week %d), not set\n",
            time->year, time->month, time->day, time->hour, time->minute, time->second,
            time->milliseconds, time->dayOfWeek);
    if (time->year < 1601 || time->year > 30827 || time->month < 1 || time->month > 12)
        return 0;
    if (time->day < 1 || time->day > days_in_month(time->year, time->month))
        return 0;
    if (time->hour < 0 || time->hour > 23 || time->minute < 0 || time->minute > 59 ||
        time->second < 0 || time->second > 59 || time->milliseconds < 0 || time->milliseconds > 999)
        return 0;
    return time->dayOfWeek == weekday(time->year, time->month, time->day);
}
