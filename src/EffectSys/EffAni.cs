/*
 * Parses one animation element of an effect definition into a time-sorted list of keys plus
 * playback settings. The constructor first reads an optional template element named by the
 * "override" attribute, then reads the element itself. Keys from both reads merge into one list,
 * and the element's Option values and type overwrite the template's. A static table, built on the
 * first construction, maps the element name's suffix to an animation type and to the attribute
 * names each key reads. After reading, every key is shifted by a per-target offset from
 * EffTemplate, and the span from first to last key is stored as loopLength.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using EventSys;
using UnityEngine;

namespace EffectSys
{
    public class EffAni
    {
        /// <summary>
        /// Pairs an animation type with the ordered attribute names whose values fill each key's
        /// values array.
        /// </summary>
        public struct Interpret
        {
            public AniType type;
            public List<string> cmds;
            public List<string> values;
        };

        /// <summary>
        /// Set by an Option child: loop="endable" or loop="true" turns it on.
        /// </summary>
        public bool loop = false;
        public bool after_trace = false;
        public bool added_time_offset = false;
        /// <summary>
        /// Time from the first key to the last, recomputed at the end of each read.
        /// </summary>
        public float loopLength = 0f;

        /// <summary>
        /// Name of the object the keys drive; falls back to EffTemplate.default_ani_target when no
        /// Option child supplies one.
        /// </summary>
        public string target = string.Empty;
        public string extra = string.Empty;
        public string option = string.Empty;
        /// <summary>
        /// Stays Max until a read finds the element name in the lookup table.
        /// </summary>
        public AniType type = AniType.Max;
        /// <summary>
        /// Cleared when Option sets loop="true"; loop="endable" turns looping on but leaves this
        /// flag as it was.
        /// </summary>
        public bool endable = true;

        public List<EventKey> listKey = new List<EventKey>();

        /// <summary>
        // 이펙트의 루프 속성을 무시하고, 루프가 비 활성화되도록 하는 함수
        // (예: 이펙트에 루프 설정이 되어 있다면, 꺼지지 않을 것이다)
        /// </summary>
        public void Endable()
        {
            // Only this flag changes; loop keeps the value it was read with, so an animation read
            // with loop="true" becomes endable again.
            endable = true;
        }

        // Set while the template element is read, so the per-target shift is applied once, on the
        // element's own pass.
        private bool _readingInherited = false;

        /// <summary>
        /// Reads the template element named by "override", if there is one. The name is lowercased
        /// for the lookup, so it matches case-insensitively. When no such template was registered,
        /// an error is logged and the element is then read on its own.
        /// </summary>
        protected void _InheritFrom(XmlElement elt)
        {
            if (elt.HasAttribute("override"))
            {
                XmlElement eltOver;
                if (!EffTemplate.dicVirtual.TryGetValue(elt.GetAttribute("override").ToLower(), out eltOver))
                {
                    Debug.LogError("can not found virtual effect '" + elt.GetAttribute("override") + "'");
                    return;
                }
                _readingInherited = true;
                _ReadFrom(eltOver);
                _readingInherited = false;
            }
        }

        /// <summary>
        /// Built by the first constructor call and shared by every instance; its keys are lowercase
        /// suffixes such as "pos" or "scalex".
        /// </summary>
        private static Dictionary<string, Interpret> dicInter = null;

        /// <summary>
        /// The template is read first and the element second, so the element's Option attributes
        /// and its type overwrite the template's, while keys from both reads accumulate in listKey.
        /// </summary>
        public EffAni(XmlElement elt)
        {
            if (dicInter == null)
            {
                dicInter = new Dictionary<string, Interpret>();
                Interpret pos = new Interpret();
                pos.type = AniType.Pos;
                pos.values = new List<string>();
                pos.values.Add("x");
                pos.values.Add("y");
                pos.values.Add("z");
                dicInter.Add("pos", pos);

                Interpret posx = new Interpret();
                posx.type = AniType.PosX;
                posx.values = new List<string>();
                posx.values.Add("x");
                dicInter.Add("posx", posx);
                Interpret posy = new Interpret();
                posy.type = AniType.PosY;
                posy.values = new List<string>();
                posy.values.Add("y");
                dicInter.Add("posy", posy);
                Interpret posz = new Interpret();
                posz.type = AniType.PosZ;
                posz.values = new List<string>();
                posz.values.Add("z");
                dicInter.Add("posz", posz);

                Interpret scale = new Interpret();
                scale.type = AniType.Scale;
                scale.values = new List<string>();
                scale.values.Add("x");
                scale.values.Add("y");
                scale.values.Add("z");
                dicInter.Add("scale", scale);
                Interpret scalex = new Interpret();
                scalex.type = AniType.ScaleX;
                scalex.values = new List<string>();
                scalex.values.Add("x");
                dicInter.Add("scalex", scalex);
                Interpret scaley = new Interpret();
                scaley.type = AniType.ScaleY;
                scaley.values = new List<string>();
                scaley.values.Add("y");
                dicInter.Add("scaley", scaley);
                Interpret scalez = new Interpret();
                scalez.type = AniType.ScaleZ;
                scalez.values = new List<string>();
                scalez.values.Add("z");
                dicInter.Add("scalez", scalez);

                // Rotation keys read four values, the three axis components and then angle, into
                // values[0..3].
                Interpret rot = new Interpret();
                rot.type = AniType.Rot;
                rot.values = new List<string>();
                rot.values.Add("x");
                rot.values.Add("y");
                rot.values.Add("z");
                rot.values.Add("angle");
                dicInter.Add("rot", rot);

                Interpret euler = new Interpret();
                euler.type = AniType.Euler;
                euler.values = new List<string>();
                euler.values.Add("x");
                euler.values.Add("y");
                euler.values.Add("z");
                dicInter.Add("euler", euler);

                // Rate and Arrive both read a single "rate" attribute and differ only in the type
                // they produce.
                Interpret intensity = new Interpret();
                intensity.type = AniType.Rate;
                intensity.values = new List<string>();
                intensity.values.Add("rate");
                dicInter.Add("rate", intensity);
                Interpret arrive = new Interpret();
                arrive.type = AniType.Arrive;
                arrive.values = new List<string>();
                arrive.values.Add("rate");
                dicInter.Add("arrive", arrive);

                Interpret alpha = new Interpret();
                alpha.type = AniType.Alpha;
                alpha.values = new List<string>();
                alpha.values.Add("a");
                dicInter.Add("alpha", alpha);

                Interpret uv = new Interpret();
                uv.type = AniType.UV;
                uv.values = new List<string>();
                uv.values.Add("u");
                uv.values.Add("v");
                dicInter.Add("uv", uv);

                Interpret toffst = new Interpret();
                toffst.type = AniType.TexScale;
                toffst.values = new List<string>();
                toffst.values.Add("x");
                toffst.values.Add("y");
                dicInter.Add("texscale", toffst);

                Interpret toffst2 = new Interpret();
                toffst2.type = AniType.TexOffset;
                toffst2.values = new List<string>();
                toffst2.values.Add("x");
                toffst2.values.Add("y");
                dicInter.Add("texoffset", toffst2);

                Interpret actv = new Interpret();
                actv.type = AniType.Active;
                actv.values = new List<string>();
                actv.values.Add("active");
                dicInter.Add("active", actv);

                // Event has no values list; its keys are built by EventKey from the whole child
                // element instead.
                Interpret ikey = new Interpret();
                ikey.type = AniType.Event;
                dicInter.Add("event", ikey);
            }
            _InheritFrom(elt);
            _ReadFrom(elt);
        }

        private void _ReadFrom(XmlElement elt)
        {
            string normName = elt.Name;
            Interpret inter;
            // A template element such as "Virtual_AniPos" is split on '_', and its second part,
            // "AniPos", is used as the name.
            if (elt.Name.IndexOf("Virtual_") > -1)
            {
                char[] delimiter = { '_' };
                string[] elems = elt.Name.Split(delimiter);
                normName = elems[1];
            }
            // Substring(3) drops the three-character prefix before the lookup, so "AniScaleX"
            // becomes "scalex". An unknown name logs an error and ends this pass without reading
            // any keys.
            if (!dicInter.TryGetValue(normName.Substring(3).ToLower(), out inter))
            {
                Debug.LogError("can not found ani name '" + elt.Name + "'");
                return;
            }
            type = inter.type;
            XmlNodeList lst = elt.ChildNodes;
            float timeOffset = 0f;
            foreach (XmlNode kNode in lst)
            {
                XmlElement kElt = kNode as XmlElement;
                if (kElt == null) continue;
                // Option children carry settings, not keys; each attribute that is absent keeps
                // the value already held, which may come from the template.
                if (kElt.Name == "Option")
                {
                    if (kElt.HasAttribute("target"))
                    {
                        target = kElt.GetAttribute("target");
                    }
                    if (kElt.HasAttribute("extra"))
                    {
                        extra = kElt.GetAttribute("extra");
                    }
                    if (kElt.HasAttribute("option"))
                    {
                        option = kElt.GetAttribute("option");
                    }
                    if (kElt.HasAttribute("loop"))
                    {
                        if (kElt.GetAttribute("loop") == "endable")
                        {
                            loop = true;
                        }
                        else
                        {
                            // bool.Parse accepts only true or false, in any letter case, and
                            // throws on any other text.
                            loop = bool.Parse(kElt.GetAttribute("loop"));
                            if (loop) endable = false;
                        }
                    }
                    if (kElt.HasAttribute("after_trace"))
                    {
                        after_trace = bool.Parse(kElt.GetAttribute("after_trace"));
                    }
                    continue;
                }
                EventKey key = new EventKey();
                key.time = 0f;
                // Invariant culture makes "1.5" parse the same way under every system locale; on
                // failure an error is logged and the time stays 0.
                if (!float.TryParse(kElt.GetAttribute("time"), System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out key.time))
                {
                    Debug.LogError("can not read ani time");
                }
                key.time += timeOffset;
                key.key = kElt.GetAttribute("key");
                string strAlg = kElt.GetAttribute("alg");
                // Any other or absent value falls through to Alg.Lin.
                if (strAlg == "inc") key.alg = Alg.Inc;
                else if (strAlg == "dec") key.alg = Alg.Dec;
                else if (strAlg == "bnc") key.alg = Alg.Bnc;
                else if (strAlg == "set") key.alg = Alg.Set;
                else if (strAlg == "dex") key.alg = Alg.Dex;
                else if (strAlg == "dexa") key.alg = Alg.DexA;
                else key.alg = Alg.Lin;
                // For events, the key built above, with its time and alg, is discarded and
                // replaced by one constructed from the element.
                if (type == AniType.Event)
                {
                    key = new EventKey(kElt);
                }
                else
                {
                    int i = 0;
                    // Each attribute named in the table fills the matching slot, in order. A
                    // missing attribute logs an error naming the effect, type and attribute, and
                    // its slot stays 0; the target shown in that message is only what Option
                    // children have set so far.
                    key.values = new float[inter.values.Count];
                    foreach (string cmd in inter.values)
                    {
                        key.values[i] = 0f;
                        if (!float.TryParse(kElt.GetAttribute(cmd), System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out key.values[i]))
                        {
							string strErr = "'" + EffTemplate.eff_name_to_load;
							strErr += "' don't have param(Ani" + type.ToString() + "/" + cmd + ") target(" + target + ")";
							Debug.LogError(strErr);
						}
                        i++;
                    }
                }
                bool isAdded = false;
                // The key goes in before the first key with a strictly later time, which keeps the
                // list sorted and leaves equal times in arrival order: adding time 1 to [0, 1, 2]
                // puts it at index 2.
                for (int i = 0; i < listKey.Count; i++)
                {
                    if (listKey[i].time > key.time)
                    {
                        listKey.Insert(i, key);
                        isAdded = true;
                        break;
                    }
                }
                if (!isAdded)
                {
                    listKey.Add(key);
                }
            }
            // Falls back to the template-wide default, and logs an error if that is empty too.
            if (target.Length == 0)
            {
                target = EffTemplate.default_ani_target;
            }
            if (target.Length == 0)
            {
                Debug.LogError("Can not found Animation Target Name");
            }
            // offset is 0 here, so addTime is the target's entry in dicTimeOffset, or 0 when the
            // lowercased target has no entry.
            float offset = timeOffset;
            EffTemplate.dicTimeOffset.TryGetValue(target.ToLower(), out timeOffset);
            float addTime = timeOffset - offset;

            // Only positive offsets are applied, and only on the element's own pass. The
            // template's keys are already in listKey by then, so this single pass shifts them as
            // well. With an offset of 0.5, keys at 0 and 1 move to 0.5 and 1.5.
            if (addTime > 0 && !_readingInherited)
            {
                foreach (EventKey key in listKey)
                {
                    key.time = key.time + addTime;
                }
            }
            // Relies on the list being sorted: keys at 0.5 and 2 give 1.5. At least one key is
            // required, because indexing an empty list throws.
            loopLength = listKey[listKey.Count - 1].time - listKey[0].time;
        }
    }
}
