/// <summary>
/// Particle effect ids, with None first at 0, so a default-initialized id equals None.
/// </summary>
public enum ParticleEffectID{
    None,
    SnowImpactDust,
    StoneImpactSmoke,
    FireworkImpactSmoke,
    SoccerImpactSmoke,
    SnowTurretDust,
    StoneTurretDust
}
