/*
 * Concrete move behaviour used for move states; it leaves the footprint settings unset, so no
 * footprints are created.
 */
using dataconfig;
using UnityEngine;
using battleServer.database;
using battleClient.database;
using battleServer.skill;
using battleServer.player;
using battleClient.magicEffect;
using Utils;
using asset;
using battleClient.playerControl;

namespace battleClient.magicEffect
{
    public class MagicEffect_Move : MoveMagicEffect
    {
        public MagicEffect_Move()
        {
        }
    }
}
