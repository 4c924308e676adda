/*
 * The best result stored for a track (DBManager.GetTrackTrophy): 0 when nothing is stored.
 */
public enum Trophy
{
    None = 0,
    Passed = 1,
    Bronze = 2,
    Silver = 3,
    Gold = 4
}
