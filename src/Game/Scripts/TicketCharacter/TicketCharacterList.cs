/*
 * Ticket character list that adds nothing to OshimatsuList; its Setup simply defers to the base
 * implementation.
 */
using UnityEngine;

using Game.Scripts.Gacha;

using Game.Scripts.Oshimatsu;

using Game.Scripts.Common.Data;
using Game.Scripts.Common.Global;
using Game.Scripts.Common.Objects;

namespace Game.Scripts.TicketCharacter
{
    public class TicketCharacterList : OshimatsuList
    {
        public override void Setup(OshimatsuManager manager)
        {
            base.Setup(manager);
        }
    }
}
