/*
 * Describes a line effect object. On top of the shared EffObj fields it reads an end parent name,
 * two radian settings, texture tiling counts and a sec_tile_change value. CreateChild spawns its
 * runtime object from prefab slot 6 and passes it this definition.
 */
using System;
using System.Xml;
using UnityEngine;

namespace EffectSys
{
    public class EffLine : EffObj
    {
        public string end_parent = string.Empty;
        /// <summary>
        /// The defaults are used as they stand, but values read from XML are stored as reciprocals:
        /// big_radian="2" becomes 0.5, and "0" gives infinity.
        /// </summary>
        public float big_radian = 0.3f;
        public float small_radian = 1f;
        public int tile_x = 1, tile_y = 1;
        public float sec_tile_change = 0f;

        public EffLine(EffTemplate ownerTo, XmlElement elt)
        {
            owner = ownerTo;
            _InheritFrom(elt);
            _ReadFrom(elt);
        }

        protected override void _ReadFrom(XmlElement elt)
        {
            base._ReadFrom(elt);
            end_parent = elt.GetAttribute("end_parent");
            if (elt.HasAttribute("big_radian"))
            {
                big_radian = 1f / float.Parse(elt.GetAttribute("big_radian"), System.Globalization.CultureInfo.InvariantCulture);
            }
            if (elt.HasAttribute("small_radian"))
            {
                small_radian = 1f / float.Parse(elt.GetAttribute("small_radian"), System.Globalization.CultureInfo.InvariantCulture);
            }

            // Each absent attribute keeps the value already held, starting from one tile per axis;
            // int.Parse uses the current culture here, unlike the float reads.
            if (elt.HasAttribute("tile_x"))
            {
                tile_x = int.Parse(elt.GetAttribute("tile_x"));
            }
            if (elt.HasAttribute("tile_y"))
            {
                tile_y = int.Parse(elt.GetAttribute("tile_y"));
            }
            if (elt.HasAttribute("sec_tile_change"))
            {
                sec_tile_change = float.Parse(elt.GetAttribute("sec_tile_change"), System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        public override bool CreateChild(Effect owner)
        {
            GameObject obj = UnityEngine.Object.Instantiate(EffManager.single.prefab[6]) as GameObject;
            
            obj.GetComponent<EffChild>().Init(owner, this);
            return true;
        }
    }
}
