/*
 * Holds display data for one artifact kind: its icon name.
 */
using System;

public class ArtifactsConfig
{
    public String Icon;
}
