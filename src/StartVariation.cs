/*
 * Start types of a level (GameManager.currentStartType): Regular is the map's Start object without
 * a type; an alternative start n is the Start object of type n.
 */
public static class StartVariation
{
    public const int Regular = -1;
}
