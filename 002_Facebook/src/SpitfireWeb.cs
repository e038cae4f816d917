/*
 * Adds nothing to the provider, so IsSupportedOnPlatform stays false.
 */
using UnityEngine;
using TorroVel;

public class SpitfireWeb : SpitfireProvider
{
}
