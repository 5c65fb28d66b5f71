/*
 * Names URL placeholders as internal enum members that have no explicit values, so they are
 * numbered from 0 in declared order.
 */
namespace Obnevio.MelriZa
{
    // See [MS-WOPI] and [MS-WOPIV].
    internal enum WopiPlaceholder
    {
        BUSINESS_USER,
        DC_LLCC,
        DISABLE_ASYNC,
        DISABLE_BROADCAST,
        DISABLE_CHAT,
        EMBEDDED,
        FULLSCREEN,
        HOST_SESSION_ID,
        PERFSTATS,
        RECORDING,
        THEME_ID,
        UI_LLCC,
        VALIDATOR_TEST_CATEGORY
    }
}
