/// <summary>
/// Enemy prefabs by name: EnemySpawn loads Prefab/Enemy/ plus the name, e.g. Prefab/Enemy/DragonFruit.
/// </summary>
public enum EnemyType
{
    Avocado,
    BlueBerry,
    Cantaloupe,
    DragonFruit,
    GrapeFruit,
    Guava,
    LemonBoy,
    Litchi,
    LittleTomato,
    MangoShark,
    MelonMinion,
    OrangeBrother,
    OrangeGanster,
    Papaya,
    Parfait,
    PeachMinister,
    Pomelo,
    StarFruit,
    Strawberry,
    Sugarapple,
    TinySnowman,
    TinySpider,
    TinyStarFruit,
    UndeadFruit
}
