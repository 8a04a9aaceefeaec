/*
 * Particle element of an effect template. On top of the shared attributes, it reads emission
 * count, speed, damping, life, velocity, tile grid, fade, stretch and render mode, keeping each
 * default when its attribute is absent. CreateChild instantiates the particle prefab and hands
 * this element to its ChildParticle component.
 */
using System.Xml;

using UnityEngine;

namespace EffectSys
{
	public class EffParticle : EffObj
	{
		/// <summary>
		/// Defaults when the XML omits an attribute: one particle, speed 4, damping 1, life 5 and a
		/// 1 by 1 tile grid cycling once.
		/// </summary>
		public int amount = 1;
		public float speed = 4f;
		public float damping = 1f;
		public float life = 5f;
		public bool free = true;
		public int tile_x = 1;
		public int tile_y = 1;
		public int tile_cycle = 1;
		public string end_parent = string.Empty;
		public float fadeout;
		public float stretch;
		public bool duration_chaos;
		public bool use_mesh_pos;
		public bool rndAngle;
		public bool mirror;
		public float duration;
		public float grow;
		public float emitRange;
		public float velocity_angle;
		public ParticleRenderMode modeRender;
		public Vector3 velocity = Vector3.zero;
		public EffParticle(EffTemplate ownerTo, XmlElement elt)
		{
			this.owner = ownerTo;
			this._InheritFrom(elt);
			this._ReadFrom(elt);
		}
		protected override void _ReadFrom(XmlElement elt)
		{
			base._ReadFrom(elt);
			if (elt.HasAttribute("amount"))
			{
				this.amount = int.Parse(elt.GetAttribute("amount"));
			}
			if (elt.HasAttribute("duration"))
			{
				this.duration = float.Parse(elt.GetAttribute("duration"), System.Globalization.CultureInfo.InvariantCulture);
			}
			if (elt.HasAttribute("duration_chaos"))
			{
				this.duration_chaos = bool.Parse(elt.GetAttribute("duration_chaos"));
			}
			if (elt.HasAttribute("grow"))
			{
				this.grow = float.Parse(elt.GetAttribute("grow"), System.Globalization.CultureInfo.InvariantCulture);
			}
			if (elt.HasAttribute("speed"))
			{
				this.speed = float.Parse(elt.GetAttribute("speed"), System.Globalization.CultureInfo.InvariantCulture);
			}
			if (elt.HasAttribute("damping"))
			{
				this.damping = float.Parse(elt.GetAttribute("damping"), System.Globalization.CultureInfo.InvariantCulture);
			}
			if (elt.HasAttribute("life"))
			{
				this.life = float.Parse(elt.GetAttribute("life"), System.Globalization.CultureInfo.InvariantCulture);
			}
			// The XML attribute "range" is stored as emitRange.
			if (elt.HasAttribute("range"))
			{
				this.emitRange = float.Parse(elt.GetAttribute("range"), System.Globalization.CultureInfo.InvariantCulture);
			}
			if (elt.HasAttribute("fadeout"))
			{
				this.fadeout = float.Parse(elt.GetAttribute("fadeout"), System.Globalization.CultureInfo.InvariantCulture);
			}
			if (elt.HasAttribute("stretch"))
			{
				this.stretch = float.Parse(elt.GetAttribute("stretch"), System.Globalization.CultureInfo.InvariantCulture);
			}
			// Each velocity axis is read separately, and omitted axes stay zero.
			if (elt.HasAttribute("velocity_x"))
			{
				this.velocity.x = float.Parse(elt.GetAttribute("velocity_x"), System.Globalization.CultureInfo.InvariantCulture);
			}
			if (elt.HasAttribute("velocity_y"))
			{
				this.velocity.y = float.Parse(elt.GetAttribute("velocity_y"), System.Globalization.CultureInfo.InvariantCulture);
			}
			if (elt.HasAttribute("velocity_z"))
			{
				this.velocity.z = float.Parse(elt.GetAttribute("velocity_z"), System.Globalization.CultureInfo.InvariantCulture);
			}
			if (elt.HasAttribute("velocity_angle"))
			{
				this.velocity_angle = float.Parse(elt.GetAttribute("velocity_angle"), System.Globalization.CultureInfo.InvariantCulture);
			}
			if (elt.HasAttribute("end_parent"))
			{
				this.end_parent = elt.GetAttribute("end_parent");
			}
			if (elt.HasAttribute("free"))
			{
				this.free = bool.Parse(elt.GetAttribute("free"));
			}
			// Tile counts and the cycle are parsed with int.Parse, so a value such as "2.0" throws
			// a FormatException.
			if (elt.HasAttribute("tile_x"))
			{
				this.tile_x = int.Parse(elt.GetAttribute("tile_x"));
			}
			if (elt.HasAttribute("tile_y"))
			{
				this.tile_y = int.Parse(elt.GetAttribute("tile_y"));
			}
			if (elt.HasAttribute("tile_cycle"))
			{
				this.tile_cycle = int.Parse(elt.GetAttribute("tile_cycle"));
			}
			// This attribute name is camelCase, unlike most other attribute names.
			if (elt.HasAttribute("rndAngle"))
			{
				this.rndAngle = bool.Parse(elt.GetAttribute("rndAngle"));
			}
			if (elt.HasAttribute("use_mesh_pos"))
			{
				this.use_mesh_pos = bool.Parse(elt.GetAttribute("use_mesh_pos"));
			}
			if (elt.HasAttribute("mirror"))
			{
				this.mirror = bool.Parse(elt.GetAttribute("mirror"));
			}
			// Only "horizon" and "vertical" are recognised; any other value leaves modeRender
			// unchanged.
			if (elt.HasAttribute("render_mode"))
			{
				if (elt.GetAttribute("render_mode") == "horizon")
				{
					this.modeRender = ParticleRenderMode.HorizontalBillboard;
				}
				else
				{
					if (elt.GetAttribute("render_mode") == "vertical")
					{
						this.modeRender = ParticleRenderMode.VerticalBillboard;
					}
				}
			}
			// A positive stretch forces Stretch mode and overrides render_mode, so stretch="0.5"
			// with render_mode="vertical" ends as Stretch.
			if (this.stretch > 0f)
			{
				this.modeRender = ParticleRenderMode.Stretch;
			}
		}
		public override bool CreateChild(Effect owner)
		{
			// The prefab at index 2 must carry a ChildParticle component.
			GameObject module = Object.Instantiate(EffManager.single.prefab[2]);
			module.GetComponent<ChildParticle>().Init(owner, (EffObj)this);
			return true;
		}
	}
}
