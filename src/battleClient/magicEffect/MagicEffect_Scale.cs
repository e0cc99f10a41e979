/*
 * Concrete scale behaviour that adds nothing to ScaleMagicEffect.
 */
using battleClient.magicEffect;
using battleServer.player;
using Utils;

namespace battleClient.magicEffect
{
    public class MagicEffect_Scale : ScaleMagicEffect
    {
    }
}
