/*
 * Writes lists of mine rob history and Lenus rank records as a short count followed by each
 * element in list order, and reads them back by appending that many elements to the caller's list.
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
		public JEventBuff Get(ref List<JClass.JMineRobHistory> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				JClass.JMineRobHistory val = new JClass.JMineRobHistory();
				Get(ref val);
				// Appends rather than replacing, so items already in outbuff stay ahead of the
				// ones read here.
				outbuff.Add(val);
			}

			return this;
		}
		
		public JEventBuff Put(List<JClass.JMineRobHistory> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JMineRobHistory val in inbuff)
			{
				Put(val);
            }
			return this;
		}
		
		public JEventBuff Get(ref List<JClass.JLenusRankInfo> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				JClass.JLenusRankInfo val = new JClass.JLenusRankInfo();
				Get(ref val);
				outbuff.Add(val);
			}

			return this;
		}
		
		public JEventBuff Put(List<JClass.JLenusRankInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JLenusRankInfo val in inbuff)
			{
				Put(val);
            }
			return this;
		}
    }
}
