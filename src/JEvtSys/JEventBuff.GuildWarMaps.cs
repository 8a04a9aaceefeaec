/*
 * Serializes keyed guild war, account and helper-unit collections to and from the event buffer as
 * a short entry count followed by key/value pairs in enumeration order. Each Put writes that
 * layout and each Get reads it back through the per-element overloads of the same partial class,
 * so reads must follow the exact order and key width of the matching writes. Nested dictionaries
 * reuse the flat overloads for their inner maps, and every method returns the buffer so calls
 * chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

using Nettention.Proud;

using JClass;
using UtilSys;

namespace JEvtSys
{
    public partial class JEventBuff
    {

		public JEventBuff Put(Dictionary<System.Int32, JClass.JGuildWarUser> inbuff)
		{
			// Convert.ToInt16 throws OverflowException for more than 32767 entries, so larger maps
			// cannot be written; an empty map writes only a count of zero.
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<System.Int32, JClass.JGuildWarUser> kv in inbuff)
			{
				Put(kv.Key);
				Put(kv.Value);
            }
			
			return this;
		}
		
		public JEventBuff Get(ref Dictionary<System.Byte, JClass.JGuildWarMapTile> outbuff)
		{
			// A count of zero or less makes the loop below run zero times, leaving outbuff as it
			// was.
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				byte iKey = 0;
				Get(ref iKey);
				JClass.JGuildWarMapTile val = new JClass.JGuildWarMapTile();
				Get(ref val);
				// Indexer assignment rather than Add: a repeated key overwrites the earlier value
				// instead of throwing, and entries already in outbuff are kept, so pass a fresh or
				// cleared map.
				outbuff[iKey] = val;
			}

			return this;
		}
		
		public JEventBuff Put(Dictionary<System.Byte, JClass.JGuildWarMapTile> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<System.Byte, JClass.JGuildWarMapTile> kv in inbuff)
			{
				Put(kv.Key);
				Put(kv.Value);
            }
			
			return this;
		}
		
		public JEventBuff Get(ref Dictionary<System.Byte, Dictionary<System.Byte, JClass.JGuildWarMapTile>> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				byte iKey = 0;
				Get(ref iKey);
				Dictionary<System.Byte, JClass.JGuildWarMapTile> val = new Dictionary<System.Byte, JClass.JGuildWarMapTile>();
				// Dispatches to the byte-to-JGuildWarMapTile overload above, so each inner map
				// carries its own count; two outer keys with three tiles each read as 2, key, 3,
				// three pairs, key, 3, three pairs.
				Get(ref val);
				outbuff[iKey] = val;
			}

			return this;
		}
		
		public JEventBuff Put(Dictionary<System.Byte, Dictionary<System.Byte, JClass.JGuildWarMapTile>> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<System.Byte, Dictionary<System.Byte, JClass.JGuildWarMapTile>> kv in inbuff)
			{
				Put(kv.Key);
				Put(kv.Value);
            }
			
			return this;
		}
		
		public JEventBuff Get(ref Dictionary<System.Int16, Dictionary<System.Int32, System.Int32>> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				short iKey = 0;
				// Read as a short to match the Int16 keys the Put below writes; another width
				// would misalign every later field.
				Get(ref iKey);
				Dictionary<System.Int32, System.Int32> val = new Dictionary<System.Int32, System.Int32>();
				Get(ref val);
				outbuff[iKey] = val;
			}

			return this;
		}
		
		public JEventBuff Put(Dictionary<System.Int16, Dictionary<System.Int32, System.Int32>> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<System.Int16, Dictionary<System.Int32, System.Int32>> kv in inbuff)
			{
				Put(kv.Key);
				Put(kv.Value);
            }
			
			return this;
		}
		
		public JEventBuff Get(ref Dictionary<System.Byte, JClass.JGuildWarTeam> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				byte iKey = 0;
				Get(ref iKey);
				JClass.JGuildWarTeam val = new JClass.JGuildWarTeam();
				Get(ref val);
				outbuff[iKey] = val;
			}

			return this;
		}
		
		public JEventBuff Put(Dictionary<System.Byte, JClass.JGuildWarTeam> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<System.Byte, JClass.JGuildWarTeam> kv in inbuff)
			{
				Put(kv.Key);
				Put(kv.Value);
            }
			
			return this;
		}
		
		public JEventBuff Get(ref Dictionary<System.Int16, JClass.JEventAccountInfo> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				short iKey = 0;
				Get(ref iKey);
				JClass.JEventAccountInfo val = new JClass.JEventAccountInfo();
				Get(ref val);
				outbuff[iKey] = val;
			}

			return this;
		}
		
		public JEventBuff Put(Dictionary<System.Int16, JClass.JEventAccountInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<System.Int16, JClass.JEventAccountInfo> kv in inbuff)
			{
				Put(kv.Key);
                Put(kv.Value);
            }
			
			return this;
		}
		
		public JEventBuff Get(ref Dictionary<System.Int32, JClass.JHelperUnitInfo> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				int iKey = 0;
				Get(ref iKey);
				JClass.JHelperUnitInfo val = new JClass.JHelperUnitInfo();
				Get(ref val);
				outbuff[iKey] = val;
			}

			return this;
		}
		
		public JEventBuff Put(Dictionary<System.Int32, JClass.JHelperUnitInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<System.Int32, JClass.JHelperUnitInfo> kv in inbuff)
			{
				Put(kv.Key);
                Put(kv.Value);
            }
			
			return this;
		}
    }
}
