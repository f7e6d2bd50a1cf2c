/*
 * Holds one owner's card list and a full flag; Zone is a struct, so copies of it share the same
 * Card list.
 */
using System;
using System.Collections.Generic;
using Object = System.Object;
using NorriFen;
using TezukaProtocol.Common;

namespace TezukaProtocol.Common
{
	public struct Zone
	{
		public String Owner;
        public List<Card> Card;
        public Boolean IsFull;
        public Zone(String owner)
        {
            Owner = owner;
			Card = new List<Card>();
            IsFull = false;
        }
	}
}
