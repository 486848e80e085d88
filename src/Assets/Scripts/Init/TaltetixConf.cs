/// <summary>
/// Static switch voteOn, true by default, and voteUrl from Global.RATE_URL.
/// </summary>
public sealed class TaltetixConf
{
    private TaltetixConf() {}

    public static bool voteOn = true;

    public static string voteUrl = Global.RATE_URL;
}
