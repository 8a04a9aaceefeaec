/*
 * Holds one parsed element of an effect template, with the attributes every element type shares,
 * and turns it into a runtime child of an Effect. Element constructors first call _InheritFrom,
 * which reads the element named by "override" from EffTemplate.dicVirtual. They then call
 * _ReadFrom on the element itself, so its own attributes overwrite the inherited ones. Subclasses
 * extend _ReadFrom and CreateChild. Parsing also writes the static EffTemplate.default_ani_target
 * and dicTimeOffset.
 */
using System.Xml;

using UnityEngine;

namespace EffectSys
{
	public class EffObj
	{
		public string name = string.Empty;
		public bool active = true;
		public bool special;
		public string render = string.Empty;
		public bool from_gr;

		public bool ref_unit;
		public bool random_tiling;
		public bool set_pos_on_active;
		public bool global_size;
		public bool y_use_unit_top;
		public bool distortion;
		public bool static_angle;

		public Vector3 tiling = Vector3.zero;
		public Vector3 pos = Vector3.zero;
		public Vector3 size = Vector3.one;
		public Vector2 align = Vector2.zero;
		public Vector2 texScale = Vector2.one;
		public Vector2 texOffset = Vector2.zero;
		public Vector3 euler = Vector3.zero;

		public string parent = string.Empty;
		public string tex_name = string.Empty;
		public int tex_random;
		public int queue;
		public string extern_eff = string.Empty;
		public float timeOffset;
		public float delayed_remove;
		public string y_name = string.Empty;
		/// <summary>
		/// Name of a color in the owning template's dicColor; when it is set and found, GetColor
		/// uses that color's r, g and b instead of col.
		/// </summary>
		private string col_name = string.Empty;
		/// <summary>
		/// Default tint is grey at half alpha, and only the channels given in the XML replace it.
		/// </summary>
		private Color col = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		protected EffTemplate owner;

		public EffObj()
		{
		}
		public EffObj(EffTemplate ownerTo, XmlElement elt)
		{
			this.owner = ownerTo;
			this._InheritFrom(elt);
			this._ReadFrom(elt);
		}
		/// <summary>
		/// The virtual element is read through the virtual _ReadFrom, so subclass attributes are
		/// inherited too. A missing virtual element is only logged, and parsing continues with the
		/// element's own attributes.
		/// </summary>
		protected void _InheritFrom(XmlElement elt)
		{
			if (elt.HasAttribute("override"))
			{
                XmlElement virtualElt;
                if (EffTemplate.dicVirtual.TryGetValue(elt.GetAttribute("override").ToLower(), out virtualElt))
				{
					this._ReadFrom(virtualElt);
					return;
				}
				Debug.LogError("can not found virtual effect '" + elt.GetAttribute("override") + "'");
			}
		}
		protected virtual void _ReadFrom(XmlElement elt)
		{
			// GetAttribute returns an empty string when "name" is absent, so an inherited name is
			// always replaced by the element's own.
			this.name = elt.GetAttribute("name");
			// The name of the most recently parsed element becomes the template-wide default
			// animation target.
			EffTemplate.default_ani_target = this.name;
			if (elt.HasAttribute("active"))
			{
				this.active = bool.Parse(elt.GetAttribute("active"));
			}
			if (elt.HasAttribute("special"))
			{
				this.special = bool.Parse(elt.GetAttribute("special"));
			}
			if (elt.HasAttribute("from_gr"))
			{
				this.from_gr = bool.Parse(elt.GetAttribute("from_gr"));
			}
			if (elt.HasAttribute("static_angle"))
			{
				this.static_angle = bool.Parse(elt.GetAttribute("static_angle"));
			}
			if (elt.HasAttribute("distortion"))
			{
				this.distortion = bool.Parse(elt.GetAttribute("distortion"));
			}
			if (elt.HasAttribute("render"))
			{
				this.render = elt.GetAttribute("render");
			}
			if (elt.HasAttribute("queue"))
			{
				this.queue = int.Parse(elt.GetAttribute("queue"));
			}
			if (elt.HasAttribute("extern"))
			{
				this.extern_eff = elt.GetAttribute("extern");
			}
			if (elt.HasAttribute("tex"))
			{
				this.tex_name = elt.GetAttribute("tex");
			}
			if (elt.HasAttribute("tex_random"))
			{
				this.tex_random = int.Parse(elt.GetAttribute("tex_random"));
			}
			if (elt.HasAttribute("tiling"))
			{
				this.tiling = Any.ReadStrVec3(elt.GetAttribute("tiling"));
				// Any zero component is rejected with an error, and the texture scale and offset
				// keep their earlier values.
				if (this.tiling.x == 0f || this.tiling.y == 0f || this.tiling.z == 0f)
				{
					Debug.LogError("Tiling element can not be zero");
				}
				else
				{
					// For example, tiling "4,2,1" gives texScale (0.25, 0.5) and texOffset (0,
					// 0.5), which selects the cell at the top-left of the texture.
					this.texScale = new Vector2(1f / this.tiling.x, 1f / this.tiling.y);
					this.texOffset = new Vector2(0f, 1f - this.texScale.y);
				}
				// The mere presence of random_tiling turns it on, whatever its value. tex_scale
				// and tex_offset are read only when tiling is absent.
				if (elt.HasAttribute("random_tiling"))
				{
					this.random_tiling = true;
				}
			}
			else
			{
				if (elt.HasAttribute("tex_scale"))
				{
					this.texScale = Any.ReadStrVec2(elt.GetAttribute("tex_scale"));
				}
				if (elt.HasAttribute("tex_offset"))
				{
					this.texOffset = Any.ReadStrVec2(elt.GetAttribute("tex_offset"));
				}
			}
			if (elt.HasAttribute("time_offset"))
			{
				this.timeOffset = float.Parse(elt.GetAttribute("time_offset"), System.Globalization.CultureInfo.InvariantCulture);
			}
			if (elt.HasAttribute("parent"))
			{
				this.parent = elt.GetAttribute("parent");
			}
			if (elt.HasAttribute("delayed_remove"))
			{
				this.delayed_remove = float.Parse(elt.GetAttribute("delayed_remove"), System.Globalization.CultureInfo.InvariantCulture);
			}
			if (elt.HasAttribute("x"))
			{
				this.pos.x = float.Parse(elt.GetAttribute("x"), System.Globalization.CultureInfo.InvariantCulture);
			}
			if (elt.HasAttribute("y"))
			{
				// A y of "unit_top" sets a flag. A value containing "float_" keeps the text after
				// its first six characters as a template float name, so "float_height" gives
				// "height". Anything else is parsed as a number.
				if (elt.GetAttribute("y") == "unit_top")
				{
					this.y_use_unit_top = true;
				}
				else
				{
					if (elt.GetAttribute("y").Contains("float_"))
					{
						this.y_name = elt.GetAttribute("y").Substring(6);
					}
					else
					{
						this.pos.y = float.Parse(elt.GetAttribute("y"), System.Globalization.CultureInfo.InvariantCulture);
					}
				}
			}
			if (elt.HasAttribute("z"))
			{
				this.pos.z = float.Parse(elt.GetAttribute("z"), System.Globalization.CultureInfo.InvariantCulture);
			}
			// The mere presence of global_size enables it, whatever its value.
			if (elt.HasAttribute("global_size"))
			{
				this.global_size = true;
			}
			// A single size sets all three axes and takes priority over size_x, size_y and size_z.
			if (elt.HasAttribute("size"))
			{
				this.size.x = float.Parse(elt.GetAttribute("size"), System.Globalization.CultureInfo.InvariantCulture);
				this.size.y = this.size.x;
				this.size.z = this.size.y;
			}
			else
			{
				if (elt.HasAttribute("size_x"))
				{
					this.size.x = float.Parse(elt.GetAttribute("size_x"), System.Globalization.CultureInfo.InvariantCulture);
				}
				if (elt.HasAttribute("size_y"))
				{
					this.size.y = float.Parse(elt.GetAttribute("size_y"), System.Globalization.CultureInfo.InvariantCulture);
				}
				if (elt.HasAttribute("size_z"))
				{
					this.size.z = float.Parse(elt.GetAttribute("size_z"), System.Globalization.CultureInfo.InvariantCulture);
				}
			}
			// An angle with an axis takes priority over euler; for example, rot_angle 90 about
			// axis (0,1,0) gives euler (0,90,0). Missing axis components stay zero, and the axis
			// is normalized before use.
			if (elt.HasAttribute("rot_angle"))
			{
				float ang = float.Parse(elt.GetAttribute("rot_angle"), System.Globalization.CultureInfo.InvariantCulture);
				Vector3 axis = Vector3.zero;
				if (elt.HasAttribute("rot_axis_x"))
				{
					axis.x = float.Parse(elt.GetAttribute("rot_axis_x"), System.Globalization.CultureInfo.InvariantCulture);
				}
				if (elt.HasAttribute("rot_axis_y"))
				{
					axis.y = float.Parse(elt.GetAttribute("rot_axis_y"), System.Globalization.CultureInfo.InvariantCulture);
				}
				if (elt.HasAttribute("rot_axis_z"))
				{
					axis.z = float.Parse(elt.GetAttribute("rot_axis_z"), System.Globalization.CultureInfo.InvariantCulture);
				}
				axis.Normalize();
				this.euler = Quaternion.AngleAxis(ang, axis).eulerAngles;
			}
			else
			{
				if (elt.HasAttribute("euler"))
				{
					this.euler = Any.ReadStrVec3(elt.GetAttribute("euler"));
				}
			}
			// col_name takes priority over the numeric color. A single color value sets r, g and b
			// alike, and color_a applies in every case.
			if (elt.HasAttribute("col_name"))
			{
				this.col_name = elt.GetAttribute("col_name").ToLower();
			}
			else
			{
				if (elt.HasAttribute("color"))
				{
					this.col.r = float.Parse(elt.GetAttribute("color"), System.Globalization.CultureInfo.InvariantCulture);
					this.col.g = this.col.r;
					this.col.b = this.col.r;
				}
				else
				{
					if (elt.HasAttribute("color_r"))
					{
						this.col.r = float.Parse(elt.GetAttribute("color_r"), System.Globalization.CultureInfo.InvariantCulture);
					}
					if (elt.HasAttribute("color_g"))
					{
						this.col.g = float.Parse(elt.GetAttribute("color_g"), System.Globalization.CultureInfo.InvariantCulture);
					}
					if (elt.HasAttribute("color_b"))
					{
						this.col.b = float.Parse(elt.GetAttribute("color_b"), System.Globalization.CultureInfo.InvariantCulture);
					}
				}
			}
			if (elt.HasAttribute("color_a"))
			{
				this.col.a = float.Parse(elt.GetAttribute("color_a"), System.Globalization.CultureInfo.InvariantCulture);
			}
			// A parent starting with "UnitRef" marks the element as unit-relative, and an inactive
			// element with such a parent also gets set_pos_on_active.
			if (this.parent.StartsWith("UnitRef"))
			{
				this.ref_unit = true;
			}
			this.set_pos_on_active = (!this.active && this.parent.StartsWith("UnitRef"));
			// Only a named element with a positive offset is registered, and the first offset seen
			// for a lowercased name is kept.
			if (this.name.Length > 0 && this.timeOffset > 0f)
			{
				string key = this.name.ToLower();
				if (!EffTemplate.dicTimeOffset.ContainsKey(key))
				{
					EffTemplate.dicTimeOffset.Add(key, this.timeOffset);
				}
			}
		}
		/// <summary>
		/// An extern name instantiates that prefab with a new EffChild instead of using the default
		/// prefab. A missing extern prefab is logged, and the method still returns true.
		/// </summary>
		public virtual bool CreateChild(Effect owner)
		{
			if (this.extern_eff.Length > 0)
			{
				GameObject prefab = EffManager.single.GetExtern(this.extern_eff);
				if (prefab)
				{
					GameObject go = Object.Instantiate(prefab);
					EffChild child = go.AddComponent<EffChild>();
					child.Init(owner, this);
					// Templates that ignore time scale get a ParticleAdvance component on the
					// extern instance.
					if (owner.template.ignoreTimeScale)
					{
						go.AddComponent<ParticleAdvance>();
					}
				}
				else
				{
					Debug.LogError("Can not found extern '" + this.extern_eff + "'");
				}
				return true;
			}
			// The prefab at index 9 must already carry an EffChild component.
			GameObject module = Object.Instantiate(EffManager.single.prefab[9]);
			module.GetComponent<EffChild>().Init(owner, this);
			return true;
		}
		/// <summary>
		/// Looks val_name up in the owner's dicFloat; an empty name or a missing entry gives 0.
		/// </summary>
		public float GetFloat(string val_name, Transform transUnit)
		{
			string key = val_name;
			if (key.Length == 0)
			{
				return 0f;
			}
			float val = 0f;
			if (this.owner.dicFloat.TryGetValue(key, out val))
			{
				return val;
			}
			return 0f;
		}
		/// <summary>
		/// A col_name found in the owner's dicColor supplies r, g and b from that entry's x, y and
		/// z, while alpha still comes from col. Otherwise col is returned unchanged.
		/// </summary>
		public Color GetColor(Effect eff)
		{
			string key = this.col_name;
			if (key.Length > 0)
			{
				Vector3 v;
				if (this.owner.dicColor.TryGetValue(key, out v))
				{
					Color tint;
					tint.r = v.x;
					tint.g = v.y;
					tint.b = v.z;
					tint.a = this.col.a;
					return tint;
				}
			}
			return this.col;
		}
	}
}
