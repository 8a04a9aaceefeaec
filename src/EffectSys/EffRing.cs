/*
 * Describes a ring effect object. On top of the shared EffObj fields it reads a width, an end
 * radius, tiling counts and a sec_tile_change value. CreateChild spawns its runtime object from
 * prefab slot 7 and hands it this definition through EffChild.Init.
 */
using System;
using System.Xml;
using UnityEngine;

namespace EffectSys
{
    public class EffRing : EffObj
    {
        public float width = 1f;
        public float end_radius = 1f;
        public int tile_x = 1, tile_y = 1;
        public float sec_tile_change = 0f;
        public bool width_end_zero = false;

        public EffRing(EffTemplate ownerTo, XmlElement elt)
        {
            owner = ownerTo;
            _InheritFrom(elt);
            _ReadFrom(elt);
        }

        protected override void _ReadFrom(XmlElement elt)
        {
            base._ReadFrom(elt);
            // Each optional attribute that is absent keeps the value already held, so defaults and
            // values from earlier reads survive.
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
            if (elt.HasAttribute("width"))
            {
                width = float.Parse(elt.GetAttribute("width"), System.Globalization.CultureInfo.InvariantCulture);
            }
            // Presence alone turns this on: width_end_zero="false" still sets it to true.
            if (elt.HasAttribute("width_end_zero"))
            {
                width_end_zero = true;
            }
            if (elt.HasAttribute("end_radius"))
            {
                end_radius = float.Parse(elt.GetAttribute("end_radius"), System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        public override bool CreateChild(Effect owner)
        {
            GameObject obj = UnityEngine.Object.Instantiate(EffManager.single.prefab[7]) as GameObject;

            // CreateChild returns true whenever it returns; Init receives the Effect argument, not
            // the inherited template owner.
            obj.GetComponent<EffChild>().Init(owner, this);
            return true;
        }
    }
}
