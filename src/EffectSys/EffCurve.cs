/*
 * Describes a curve effect object: on top of the shared EffObj fields it reads an auto_euler flag
 * and start and end target names, and it spawns its runtime object from prefab slot 8.
 */
using System;
using System.Xml;
using UnityEngine;

namespace EffectSys
{
    public class EffCurve : EffObj
    {
        public string tar_start_extra = string.Empty;
        public string tar_end = string.Empty;
        public string tar_end_extra = string.Empty;
        public bool auto_euler = false;

        public EffCurve(EffTemplate ownerTo, XmlElement elt)
        {
            owner = ownerTo;
            _InheritFrom(elt);
            _ReadFrom(elt);
        }

        protected override void _ReadFrom(XmlElement elt)
        {
            base._ReadFrom(elt);
            if (elt.HasAttribute("auto_euler"))
            {
                auto_euler = bool.Parse(elt.GetAttribute("auto_euler"));
            }
            // Unlike auto_euler, these fields are assigned on every read, so an element that lacks
            // an attribute leaves its field empty.
            tar_start_extra = elt.GetAttribute("start_extra");
            tar_end = elt.GetAttribute("tar_end");
            tar_end_extra = elt.GetAttribute("tar_end_extra");
        }

        public override bool CreateChild(Effect owner)
        {
            GameObject obj = UnityEngine.Object.Instantiate(EffManager.single.prefab[8]) as GameObject;

            // Init receives the Effect argument, not the inherited template field of the same
            // name.
            obj.GetComponent<EffChild>().Init(owner, this);
            return true;
        }
    }
}
