/*
 * Builds a reusable effect template from an XML string and later creates effects from it. The
 * constructor walks the root's children once, in document order. Virtual_ elements go into a
 * static table that EffAni override lookups read; Color_ and Float_ elements fill named value
 * tables; Option sets flags; known tags become EffObj subclasses; and Ani elements become EffAni
 * instances. The static tables are shared by all templates and are cleared before and after each
 * construction, so they hold data only for the document being parsed. CreateEff clones the effect
 * prefab, lets each object create its child, then attaches the animations.
 */
using System.Collections.Generic;
using System.Xml;
using EventSys;
using UnityEngine;

namespace EffectSys
{
	public class EffTemplate
    {
        public string name = "unknown";
        public bool ignoreTimeScale = false;
        public bool consumeOne = false;
        public int layer;
        /// <summary>
        /// Set to the lowercased name of the template under construction; EffAni uses it in its
        /// error messages.
        /// </summary>
        public static string eff_name_to_load = string.Empty;
        public static string default_ani_target = string.Empty;
        private List<EffObj> listObj = new List<EffObj>();
        private List<EffAni> listAni = new List<EffAni>();
        /// <summary>
        /// Elements are read in document order, so a Virtual_ element must come before any Ani
        /// element that overrides it.
        /// </summary>
        public static Dictionary<string, XmlElement> dicVirtual = new Dictionary<string, XmlElement>();
        public static Dictionary<string, float> dicTimeOffset = new Dictionary<string, float>();
        /// <summary>
        /// Keyed by the lowercased name after "Color_". Channels without an attribute stay 1, so
        /// Color_Glow with only r="0.5" stores (0.5, 1, 1).
        /// </summary>
        public Dictionary<string, Vector3> dicColor = new Dictionary<string, Vector3>();
        public Dictionary<string, float> dicFloat = new Dictionary<string, float>();

        public EffTemplate(string nameSet, string strEff)
        {
            name = nameSet.ToLower();
            eff_name_to_load = name;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(strEff);
            XmlElement root = doc.DocumentElement;
            XmlNodeList lst = root.ChildNodes;
            dicVirtual.Clear();
            dicTimeOffset.Clear();
            foreach (XmlNode node in lst)
            {
				// Comment nodes are skipped; every other child is cast to an element.
				if (node as XmlComment != null)
				{
					continue;
				}
                XmlElement elt = (XmlElement)node;
                string strName = elt.Name;
				int idx = strName.IndexOf("Virtual_");
                if (idx > -1)
                {
                    // Drops the eight-character prefix and lowercases the rest, so Virtual_AniPos
                    // is stored as "anipos" and matches override="AniPos". When a name repeats,
                    // the first element is kept and an error is logged.
                    strName = strName.Substring(8).ToLower();
                    if (dicVirtual.ContainsKey(strName))
                    {
                        Debug.LogError("already exist virtual '" + strName + "'");
                        continue;
                    }
                    dicVirtual.Add(strName, elt);
                    continue;
				}
				idx = strName.IndexOf("Color_");
				if (idx > -1)
                {
                    strName = strName.Substring(6).ToLower();
                    if (dicColor.ContainsKey(strName))
                    {
                        Debug.LogError("already exist color '" + strName + "'");
                        continue;
                    }

                    Vector3 color = Vector3.one;
                    if (elt.HasAttribute("r"))
                    {
                        color.x = float.Parse(elt.GetAttribute("r"), System.Globalization.CultureInfo.InvariantCulture);
                    }
                    if (elt.HasAttribute("g"))
                    {
                        color.y = float.Parse(elt.GetAttribute("g"), System.Globalization.CultureInfo.InvariantCulture);
                    }
                    if (elt.HasAttribute("b"))
                    {
                        color.z = float.Parse(elt.GetAttribute("b"), System.Globalization.CultureInfo.InvariantCulture);
                    }
                    dicColor.Add(strName, color);
                    continue;
				}
				idx = strName.IndexOf("Float_");
				if (idx > -1)
                {
                    strName = strName.Substring(6).ToLower();
                    if (dicFloat.ContainsKey(strName))
                    {
                        Debug.LogError("already exist float '" + strName + "'");
                        continue;
                    }

					// A missing or malformed value attribute makes float.Parse throw.
					float val = float.Parse(elt.GetAttribute("value"), System.Globalization.CultureInfo.InvariantCulture);
                    dicFloat.Add(strName, val);
                    continue;
                }

                // Tag matching here is exact and case-sensitive.
                switch (strName)
                {
				case "Option":
					if (elt.HasAttribute("IgnoreTimeScale"))
					{
						ignoreTimeScale = bool.Parse(elt.GetAttribute("IgnoreTimeScale"));
					}
					if (elt.HasAttribute("ConsumeOne"))
					{
						consumeOne = bool.Parse(elt.GetAttribute("ConsumeOne"));
					}
					if (elt.HasAttribute("Layer"))
					{
						layer = int.Parse(elt.GetAttribute("Layer"));
					}
                    break;

                case "Empty":
                    listObj.Add(new EffObj(this, elt));
                    break;

                case "Plane":
                    listObj.Add(new EffPlane(this, elt));
                    break;

                case "Billboard":
                    listObj.Add(new EffBill(this, elt));
                    break;

                case "Particle":
                    listObj.Add(new EffParticle(this, elt));
                    break;

                case "Trailer":
                    listObj.Add(new EffTrail(this, elt));
                    break;

                case "Slash":
                    listObj.Add(new EffSlash(this,elt));
                    break;

                case "Mesh":
                    listObj.Add(new EffMesh(this, elt));
                    break;

                case "Line":
                    listObj.Add(new EffLine(this, elt));
                    break;

                case "Ring":
                    listObj.Add(new EffRing(this, elt));
                    break;

                case "Curve":
                    listObj.Add(new EffCurve(this, elt));
                    break;

                default:
                    // Only names starting with "Ani" are animations. One is kept if it has at
                    // least two keys or is an Active or Event animation, so a Pos animation with a
                    // single key is dropped.
                    if (elt.Name.IndexOf("Ani") == 0)
                    {
                        EffAni ani = new EffAni(elt);
                        if (ani.listKey.Count > 1 || ani.type == AniType.Active || ani.type == AniType.Event)
                        {
                            listAni.Add(ani);
                        }
                    }
                    else
                    {
                        Debug.LogError("Strange element '" + elt.Name + "'");
                    }
                    break;
                }
            }
            // Clearing again keeps this document's virtual elements and offsets from reaching the
            // next template.
            dicVirtual.Clear();
			dicTimeOffset.Clear();
        }

        /// <summary>
        /// Init runs before any child is created, so each CreateChild call receives an effect that
        /// is already initialized.
        /// </summary>
        public Effect CreateEff(int uid, Transform transUnit, Vector3 pos)
        {
            GameObject obj = GameObject.Instantiate(EffManager.single.effect) as GameObject;
            Effect kEffect = obj.GetComponent<Effect>();
            kEffect.template = this;
            kEffect.Init(uid, transUnit, pos);
            foreach (EffObj effObj in listObj)
            {
                effObj.CreateChild(kEffect);
            }
            // The template's own list is passed by ref and no copy is made here, so every effect
            // created from this template is handed the same list object.
            kEffect.Attach(ref listAni);
            return kEffect;
        }

        /// <summary>
        /// Registers the texture of each object that names one, through Pool.InScene when onlyScene
        /// is true and Pool.Unlimited otherwise; objects without a texture name are skipped.
        /// </summary>
        public void PoolTextures(bool onlyScene)
        {
            foreach (EffObj eff in listObj)
            {
                if (string.IsNullOrEmpty(eff.tex_name))
                {
                    continue;
                }
                if (onlyScene)
                {
                    Pool.InScene(EffManager.single.GetTex(eff.tex_name));
                }
                else
                {
                    Pool.Unlimited(EffManager.single.GetTex(eff.tex_name));
                }
            }
        }
    }
}
