/// <summary>
/// Action names of reported events, from car and world items to watched ads.
/// </summary>
public enum EventAction
{
    so1,
    so2,
    premium_car,
    car1,
    car2,
    car3,
    grader,
    world1,
    world2,
    world3,
    world4,
    unlock_all_levels,
    open,
    start,
    ads_watched
}
