/*
 * A static table built on first use that maps each listed artifact kind to its configuration,
 * which here is only an icon name.
 */
using System.Collections.Generic;

public static class ArtifactsSetup
{
    /// <summary>
    /// Each of the seven entries uses an icon string spelled like its enum member. Looking up a
    /// kind not listed here through the indexer throws KeyNotFoundException.
    /// </summary>
    public static Dictionary<ArtifactKind, ArtifactsConfig> Artifacts = new Dictionary<ArtifactKind, ArtifactsConfig>
    {
        { ArtifactKind.UnlockerRuby, new ArtifactsConfig
        {
            Icon = "UnlockerRuby"
        }},
        { ArtifactKind.Crown, new ArtifactsConfig
        {
            Icon = "Crown"
        }},
        { ArtifactKind.DeadlyRuby, new ArtifactsConfig
        {
            Icon = "DeadlyRuby"
        }},
        { ArtifactKind.Ring, new ArtifactsConfig
        {
            Icon = "Ring"
        }},
        { ArtifactKind.Ruby, new ArtifactsConfig
        {
            Icon = "Ruby"
        }},
        { ArtifactKind.RubyRing, new ArtifactsConfig
        {
            Icon = "RubyRing"
        }},
        { ArtifactKind.UltimateRuby, new ArtifactsConfig
        {
            Icon = "UltimateRuby"
        }}
    };
}
