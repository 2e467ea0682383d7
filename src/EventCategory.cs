/// <summary>
/// Category names of reported events: premium shop, car purchases, difficulty, missions, video.
/// </summary>
public enum EventCategory
{
    premium_shop,
    purchase_cars,
    level_difficulty,
    missions,
    video
}
