/*
 * Runs a Unity unit's visuals: at Awake it gathers the materials of the first child skinned mesh
 * that has any, saving an original copy of each so shader swaps can be reverted. Ghosting, timed
 * colour flashes and body colouring swap shaders on those materials, and a counter lets a running
 * flash see that a newer swap has replaced it. Animations live in slots indexed by AniCat: Start
 * and later calls resolve clip names, load clips and their event timelines, and PlayAnimation
 * makes a slot current. Update then advances that slot's events against elapsed level time.
 * Snapshot methods bake the current skinned pose into static mesh clones.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

using EffectSys;
using ContainerSys;
using JDict;
using JClass;

public class UnitBase : MonoBehaviour
{
    /// <summary>
    /// Each value is an index into ani_names, evt_names and aniEvt, which are all sized by Max.
    /// SelSkill00 and Skill1 equal Spc0 and MagicCast equals Spc2, so each alias shares the same
    /// slot as its target.
    /// </summary>
    public enum AniCat
    {
        None = -1,
        Nor = 0,
        Step = 1,
        StepBack = 2,

        Warming = 3,
        Blitz = 4,
        Roll = 5,
        Def = 6,
        Blocking = 7,
        Pain = 8,
        Down = 9,
        Die = 10,

        Stand = 11,

        Atk0 = 12,
        Atk1 = 13,
        Atk2 = 14,
        Atk3 = 15,
        Atk4 = 16,
        Atk5 = 17,
        AtkMax = 18,

        Spc0 = 19,
        Spc1 = 20,
        Spc2 = 21,

        Tagin = 22,
        Tagout = 23,
        Idle = 24,

        /// <summary>
        /// Max sizes the slot arrays and also serves as the default argument that means "use the
        /// current cat" in IsAniPlaying, IsStepAni, IsAtkAni and IsNorAtkAni.
        /// </summary>
        Max = 25,

        SelSkill00 = Spc0, Skill1 = Spc0, MagicCast = Spc2,
    }

    /// <summary>
    /// Snapshot of one live material: its original shader plus a property copy, so that shader
    /// swaps and colour changes can be undone.
    /// </summary>
    public struct SavedMaterial
    {
        public Material material;
        public Material materialOrigin;
        public Shader shdOrigin;
        public SavedMaterial(Material mat)
        {
            material         = mat;
            shdOrigin        = mat.shader;

            // The rim colour is set before the copy is taken, so Recover restores this rim colour
            // and not the one the material had before.
            mat.SetColor("_RimColor", colRim);

            materialOrigin   = new Material(mat.shader);
            materialOrigin.CopyPropertiesFromMaterial(mat);
        }
        /// <summary>
        /// Restores the shader first and then copies every saved property back, undoing any
        /// _set_shader_* calls made since collection.
        /// </summary>
        public void Recover()
        {
            material.shader  = shdOrigin;
            material.CopyPropertiesFromMaterial(materialOrigin);
        }
    }

    /// <summary>
    /// Read only when a SavedMaterial is built, so changing it later affects only materials
    /// collected after the change.
    /// </summary>
    public static Color colRim = Color.white;
    
    /// <summary>
    /// Seconds left in the current flash; 0 means no flash coroutine is running. FadeShiness counts
    /// it down each frame.
    /// </summary>
    public float                twinkle = 0;
    public static float         defaultTwinkle = 0.15f;

    /// <summary>
    /// Indexed together with colShineDark by the same idxCol. Twinkle bounds-checks only against
    /// this array's length, so the two arrays must stay the same length.
    /// </summary>
    private static Color[] colShineBright = new Color[] {
        new Color( 1f, 0.85f, 0.5f, 1f),     //fire
        new Color( 0.5f, 1f, 0.5f, 1f),      //neuron
        new Color( 0.5f, 0.85f, 1f, 1f),     //wind
        new Color( 0.97f, 0.89f, 0.96f, 1f), //thunder
        new Color( 0.51f, 0f, 0f, 1f),       //bad
        new Color( 0.9f, 0.9f, 0.9f, 1f),    //stealth
        new Color( 0.1f, 0.05f, 0f, 1f),     //remote
    };
    private static Color[] colShineDark   = new Color[]{
        new Color( 0.8f, 0.3f, 0.05f, 1f),   //fire
        new Color( 0.08f, 0.54f, 0.1f, 1f),  //neuron
        new Color( 0.1f, 0.25f, 0.8f, 1f),   //wind
        new Color( 0.2f, 0.1f, 0.46f, 1f),   //thunder
        new Color( 0.3f, 0f, 0f, 1f),        //bad
        new Color( 0.4f, 0.4f, 0.4f, 1f),    //stealth
        new Color( 0f, 0f, 0f, 1f)           //remote
    };

    [HideInInspector] public SkinnedMeshRenderer smr;
    [HideInInspector] public Transform core;

    //body coloring
    private List<SavedMaterial> listMaterial = new List<SavedMaterial>();
    protected bool isGhosting = false;

    /// <summary>
    /// Incremented by every _change_shader. BodyColor and FadeShiness keep the id they saw, so a
    /// later swap can be detected by comparing ids.
    /// </summary>
    private int shader_replace_id = 0;
    /// <summary>
    /// Colour index last passed to BodyColor; -1 before any.
    /// </summary>
    private int body_color = -1;
    /// <summary>
    /// Replacement id that was current when BodyColor ran. IsBodyColoring compares it with
    /// shader_replace_id.
    /// </summary>
    private int id_shader_body_color = -1;
    /// <summary>
    /// uid of the "bodycolor" effect, or -1 when none is alive.
    /// </summary>
    private int id_effect_body_color = -1;
    private bool shader_replaced;

    //animation
    protected float timeAniBlend = 0;
    public   string  resUnit                = "unknwon";
    public   DictUnitInfo info;
    public   List<DictSkillInfo> skill_info = new List<DictSkillInfo>();
    public   DictSkillInfo tag_skill_info;
    public   DictSkillInfo passive_skill;


    public JUnitInfo unitInfo               = new JUnitInfo();
    [HideInInspector]
    public float height                     = 1f;
    public float scale                      = 1f;

    public float radiusHit                  = 0.5F;
    public float radiusRoad                 = 0.5F;
    public float volume                     = 0.5f;

    [HideInInspector]
    public string custom_nor_ani            = string.Empty;

    protected bool enableTwinkle = true;

    [HideInInspector] public AniCat catInit;
    [HideInInspector] public AniCat cat;

    [HideInInspector] public GameObject objEffChild;

    [HideInInspector] public Sheep sheep;

    [HideInInspector] public int idxEvtKey = -1;
    protected float timeStartEvt;
    protected EventSys.AniEvent nowEvt;
    protected EventSys.AniEvent[] aniEvt = new EventSys.AniEvent[(int)AniCat.Max];
    protected string[] ani_names = new string[(int)AniCat.Max];
    protected string[] evt_names = new string[(int)AniCat.Max];
    protected bool ready = false;

    protected delegate void OnState();
    /// <summary>
    /// Called first in every Update when set, before animation events are advanced.
    /// </summary>
    protected OnState update_base;

    /// <summary>
    /// uid of the spawned normal effect, or -1 while none is spawned.
    /// </summary>
    private int uidNorEff = -1;
    private bool existNorEff = false;
    private string norEff = string.Empty;
    [NonSerialized] public Animation animation;
    protected bool isStopMotion = false;

    /// <summary>
    /// Turns the unit into a translucent distortion ghost, with alpha 0.35 for friendly units and
    /// 0.1 for others. Repeated calls do nothing while already ghosting.
    /// </summary>
    public void StartGhost()
    {
        if (isGhosting)
            return;

        // An exact type comparison, so subclasses of UnitBattle also return here.
        if (this.GetType() != typeof(UnitBattle))
            return;

        isGhosting = true;

        // Bumping the replacement id here makes any running FadeShiness stop on its next frame,
        // without restoring the shaders it had set.
        _change_shader(Info.dicReplacerDistortion);
        smr.gameObject.layer = 11;

        SpaceDistortion.obj.Use();
        if (World.single)
            World.single.RemoveBuffEff(this);

        float alpha = 0.1f;
        if (((UnitBattle)this).friendly == true)
            alpha = 0.35f;

        _set_shader_col("_TintColor", new Color(1, 1, 1, alpha));
    }
    
    /// <summary>
    /// Undoes StartGhost: it puts the renderer back on layer 8 and restores the original shaders
    /// and properties. It then lets the subclass reapply any lasting colour state, which the
    /// recovery had wiped.
    /// </summary>
    public void EndGhost()
    {
        if (isGhosting == false)
            return;

        if (SpaceDistortion.obj)
            SpaceDistortion.obj.EndUse();

        smr.gameObject.layer = 8;
        _recover_shader();
        isGhosting = false;
        
        //because of AbnormalBodyColor
        this.AbnormalBodyColor();
    }

    /// <summary>
    /// Walks the direct children and skips the one named "core". It stops after the first child
    /// whose renderer has materials, so only that mesh's materials are tracked. Null materials and
    /// materials without a shader are not saved.
    /// </summary>
    private void _collect_material()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (t == null)
                t = transform;

            if (t.name == "core")
                continue;

            smr = t.GetComponent<SkinnedMeshRenderer>();
            if (smr == null)
                continue;

            // Uses one bone per vertex only when shadow quality is 0 inside a World; otherwise it
            // uses two.
            smr.quality = Info.quality_shadow == 0 && World.single ? SkinQuality.Bone1 : SkinQuality.Bone2;
            if ((smr.materials == null) || (smr.materials.Length == 0))
                continue;

            // Renderer.materials returns this renderer's own material instances, so later changes
            // affect only this unit.
            foreach (Material m in smr.materials)
            {
                // A null material is logged and then skipped.
                if (m == null)
                {
                    Debug.LogError("Can not found Material " + this.name + "(" + smr.name + ")");
                    continue;
                }

                if (m.shader == null)
                    continue;

                listMaterial.Add(new SavedMaterial(m));
            }
            break;
        }
    }

	/// <summary>
	/// True only while the shader replacement that was active when BodyColor last ran is still in
	/// place.
	/// </summary>
	public bool IsBodyColoring()
	{
		return shader_replaced && (id_shader_body_color == shader_replace_id);
	}

	/// <summary>
	/// Flashes the unit for 1.5 seconds and attaches a "bodycolor" effect named by the index, for
	/// example "bodycolor2". A repeated call with the same colour under the same replacement does
	/// nothing.
	/// </summary>
	public void BodyColor(int idxCol)
    {
        if(shader_replaced && id_shader_body_color == shader_replace_id && body_color == idxCol)
            return;

        if (id_effect_body_color >= 0)
        {
            if(EffManager.single.Exist(id_effect_body_color))
                EffManager.single.RemoveEff( id_effect_body_color );
            id_effect_body_color = -1;
        }

        // When no flash is running, StartCoroutine runs FadeShiness up to its first yield at once,
        // so the shader swap has already happened when the id is recorded below.
        Twinkle(1.5f, idxCol);

        body_color = idxCol;
        id_effect_body_color = EffManager.single.Add( "bodycolor"+idxCol ,transform).uid;
        id_shader_body_color = shader_replace_id;
    }

    public void Twinkle(int idxCol)
    {
        Twinkle(defaultTwinkle, idxCol);
    }

    public void Twinkle(float timeToTwinkle, int idxCol)
    {
        // An index outside 0..6 is ignored silently.
        if (idxCol < 0 || idxCol > colShineBright.Length - 1)
            return;

        InternalTwinkle(timeToTwinkle, colShineBright[idxCol], colShineDark[idxCol]);
    }
    
    private void InternalTwinkle(float timeToTwinkle, Color colBright, Color colDark)
    {
        if (!enableTwinkle)
            return;

        // True when no flash is running, that is when twinkle is 0. In that case a new FadeShiness
        // starts. Otherwise the running flash is extended and recoloured in place.
        bool isTwinklingNow = twinkle == 0;

        // Heavy units cap every flash at 0.15 s. For example, BodyColor's 1.5 s request becomes
        // 0.15 s.
        if (info.m_jActionInfo.heavy == true && timeToTwinkle > 0.15f)
            timeToTwinkle = 0.15f;

        // An inactive object cannot start coroutines, so nothing happens and twinkle stays
        // unchanged.
        if (gameObject.activeSelf == true)
        {
            twinkle = timeToTwinkle;
            if (isTwinklingNow != true)
            {
	            _set_shader_col("_Color", colBright);
	            _set_shader_col("_DarkColor", colDark);
            }
            else
                StartCoroutine(FadeShiness(colBright, colDark));
        }
    }

    /// <summary>
    /// Coroutine that swaps to the solid shaders, applies the flash colours and counts twinkle down
    /// by deltaTime each frame. For example, 0.15 s at 60 fps ends after about 9 to 10 frames.
    /// </summary>
    private IEnumerator FadeShiness(Color colBright, Color colDark)
    {      
        // While ghosting, the distortion shader is kept. Resetting twinkle lets the next Twinkle
        // call start a fresh coroutine.
        if (isGhosting)
        {
            twinkle = 0;
            yield break;
        }
            
        int id = _change_shader(Info.dicReplacerSolid);

		_set_shader_col("_Color", colBright);
		_set_shader_col("_DarkColor", colDark);
        
        while (twinkle > 0)
        {
            // A newer _change_shader now owns the materials, so this flash quits without
            // recovering them.
            if (id != shader_replace_id)
            {
                twinkle = 0;
                yield break;
            }

            twinkle -= Time.deltaTime;
            if (twinkle < 0)
            {
                // On expiry the shaders are restored and the body colour effect is dropped.
                // AbnormalBodyColor then lets a subclass reapply any state that should still show.
                _recover_shader();
                twinkle = 0;
                if (id_effect_body_color >= 0)
                {
                    if(EffManager.single.Exist(id_effect_body_color))
                        EffManager.single.RemoveEff( id_effect_body_color );

                    id_effect_body_color = -1;
                }
                AbnormalBodyColor();
                yield break;
            }
            yield return null;
        }
    }

    //check shinue states and bodycolor
    public virtual void AbnormalBodyColor()
    {
        
    }

    /// <summary>
    /// Swaps shaders on any material array, looked up by each material's current shader name.
    /// Materials with no entry keep their shader and are logged.
    /// </summary>
    public static void ChangeShaderCustom(Material[] ms, Dictionary<string, Shader> dicReplacer)
    {
        foreach (Material m in ms)
        {
            Shader sh;
            if (dicReplacer.TryGetValue(m.shader.name, out sh) == false)
            {
                Debug.LogError("Can not replace shader '" + m.shader.name + "'");
                continue;
            }

            m.shader = sh;
        }
    }

    /// <summary>
    /// Recovers first, so every swap starts from the originals, and looks shaders up by original
    /// name. Unmatched materials keep their original shader. It returns the new replacement id.
    /// </summary>
    protected int _change_shader(Dictionary<string, Shader> dicReplacer)
    {
        if (shader_replaced)
            _recover_shader();

        SavedMaterial sm;
        foreach (SavedMaterial m in listMaterial)
        {
            sm = m;
            Shader sh;
            if (dicReplacer.TryGetValue(sm.shdOrigin.name, out sh) == false)
            {
                Debug.LogError("Can not replace shader '" + sm.shdOrigin.name + "'");
                continue;
            }

            sm.material.shader = sh;
        }

        shader_replaced = true;
        shader_replace_id++;

        return shader_replace_id;
    }


    /// <summary>
    /// Does not change shader_replace_id, so a flash that holds the current id does not notice this
    /// recovery.
    /// </summary>
    protected void _recover_shader()
    {
        shader_replaced = false;

        foreach (SavedMaterial m in listMaterial)
        {
            m.Recover();
        }
    }

	/// <summary>
	/// Like the other _set_* helpers, this writes to every tracked material, and the change lasts
	/// until the next Recover.
	/// </summary>
	protected void _set_shader_tex(string key, Texture tex)
	{
        foreach (SavedMaterial m in listMaterial)
			m.material.SetTexture(key, tex);
	}

	public void _set_shader_col(string key, Color col)
	{
        foreach (SavedMaterial m in listMaterial)
			m.material.SetColor(key, col);
	}

	protected void _set_shader_float(string key, float val)
	{
        foreach (SavedMaterial m in listMaterial)
			m.material.SetFloat(key, val);
	}
    protected void _set_tex_offset(string key, Vector2 offset)
    {
        foreach (SavedMaterial m in listMaterial)
            m.material.SetTextureOffset(key, offset);
    }

    /// <summary>
    /// Makes a static, shadowless copy of the current pose and tags it with the given colour forced
    /// to full opacity.
    /// </summary>
    public UnitCloned SnapShot(Color col)
    {
        MeshRenderer mr = _make_clone();
        mr.castShadows = false;
        mr.receiveShadows = false;
        UnitCloned uc = mr.gameObject.AddComponent<UnitCloned>();

        col.a = 1f;
        uc.col = col;

        return uc;
    }

    /// <summary>
    /// Bakes a shadowed clone driven by UnitClonedRich. The component's owner field is cast to
    /// UnitBattle, so this must be called on a UnitBattle.
    /// </summary>
    public void RichClone( Vector2 pushTo, bool real, bool fake_tar, float life)
    {
        Quaternion q = transform.localRotation;
        // A life of exactly 0 bakes the clone facing yaw 180; the original rotation is restored at
        // the end.
        if(life == 0f)
            transform.localRotation = Quaternion.Euler(0, 180, 0);
        // Sample applies the current animation state to the bones now, so the baked pose matches
        // this frame.
        if(real)
            animation.Sample();
        MeshRenderer mr = _make_clone();
        mr.castShadows = true;
        mr.receiveShadows = true;

        UnitClonedRich uc = mr.gameObject.AddComponent<UnitClonedRich>();
        uc.owner = (UnitBattle)this;
        uc.push = pushTo;
        uc.real = real;

        if (!real)
        {
            uc.fake_tar = true;
        }
            
        if (life > 0)
            uc.SetTime(life);

        transform.localRotation = q;
    }

    /// <summary>
    /// Shared by all units. It is formatted to three digits in clone names, for example 7 becomes
    /// "(007)".
    /// </summary>
    static private int idSnapshot = 0;
    /// <summary>
    /// Builds a parentless GameObject with a MeshRenderer and a MeshFilter. It copies the
    /// renderer's materials and bakes the skinned mesh into the filter.
    /// </summary>
    private MeshRenderer _make_clone()
    {
        GameObject obClone = new GameObject(info.m_strActionID + "(" + (idSnapshot.ToString("000")) + ")");
        obClone.layer = gameObject.layer;
        idSnapshot++;

        obClone.transform.localPosition = transform.localPosition;
        // Takes the renderer's world rotation, so a rotation set on the unit just before this call
        // is carried over.
        obClone.transform.localRotation = smr.transform.rotation;

        MeshRenderer mr = obClone.AddComponent<MeshRenderer>();
        mr.materials = smr.materials;


        int i = 0;
        foreach (Material m in mr.materials)
        {
            // Resets each copied material to its original shader by index, so the clone does not
            // show an active ghost or flash shader. This relies on listMaterial following the
            // renderer's material order.
            m.shader = listMaterial[i].shdOrigin;
            i++;
        }

        MeshFilter mf = obClone.AddComponent<MeshFilter>();
        mf.mesh.name = "backed";
        smr.BakeMesh(mf.mesh);

        return mr;
    }


	#region Unity Function
    /// <summary>
    /// Must run before any flash or ghost call, because those act only on the materials gathered
    /// here.
    /// </summary>
    protected virtual void Awake()
    {
        core = transform.FindChild("core");
        if (core == null)
            Debug.LogError("Can not found core in unit");

        animation = GetComponent<Animation>();
        objEffChild = Any.NewGameObject("Effect", transform);
        _collect_material();
    }

	protected virtual void Start()
	{
        objEffChild.layer = gameObject.layer;

        transform.localScale = Vector3.one * scale;

        // When info was assigned beforehand, the resource name comes from it; otherwise info is
        // looked up by resUnit.
        if (info != null)
        {
            resUnit = info.m_strResource;
        }
        else
        {
            info = Info.Unit.Get(resUnit);
        }

        if (info != null)
        {
            // Fills skills only when none were preassigned. Active and Buff skills keep list
            // order, which MakeAniName uses for Spc0 to Spc2; for Tag and Passive the last one
            // found wins.
            if (info.m_listSkill.Count > 0 && skill_info.Count == 0)
            {
                for (int i = 0; i < info.m_listSkill.Count; ++i)
                {
                    DictSkillInfo jskill = Info.Skill.Get((short)info.m_listSkill[i]);
                    if (jskill != null)
                    {
                        if (jskill.m_eType == SkillType.Active ||
                            jskill.m_eType == SkillType.Buff)
                            skill_info.Add(jskill);

                        if (jskill.m_eType == SkillType.Tag)
                            tag_skill_info = jskill;

                        if (jskill.m_eType == SkillType.Passive)
                            passive_skill = jskill;
                    }
                }
            }

            norEff = info.m_jActionInfo.eff;
            existNorEff = !string.IsNullOrEmpty(norEff);

            // A costume id of -1 means no costume. A costume's visual effect replaces the normal
            // one; otherwise the hide flag can suppress it.
            if (unitInfo.m_sCostumeID != (short)(-1))
            {
                JDictCostumeInfo jcosInfo = Info.Costume.GetOriginalCostume((short)unitInfo.m_sCostumeID);
                if (jcosInfo != null)
                {
                    if (!string.IsNullOrEmpty(jcosInfo.m_strVisualEffect))
                    {
                        norEff = jcosInfo.m_strVisualEffect;
                        existNorEff = true;
                    }
                    else if (jcosInfo.m_bHideOriginEffect)
                    {
                        existNorEff = false;
                    }
                }
            }
        }

        string tar_ani = string.Empty;
        if (string.IsNullOrEmpty(custom_nor_ani))
        {
            tar_ani = resUnit + "_normal";
        }
        else
        {
            tar_ani = resUnit + "_" + custom_nor_ani;
        }

        if (unitInfo.m_sCostumeID != (short)(-1))
        {
            JDictCostumeInfo jcosInfo = Info.Costume.GetOriginalCostume((short)unitInfo.m_sCostumeID);
            if (jcosInfo != null)
            {
                // For example, costume 12 gives "_C012", so "unitA_normal" becomes
                // "unitA_normal_C012", but only when that clip exists.
                string strCostumeSuffix = "_C" + jcosInfo.m_sCostumeID.ToString("000");
                if (AniContainer.single.isExist(tar_ani + strCostumeSuffix))
                {
                    tar_ani += strCostumeSuffix;
                }
            }
        }

        AddAniClip(UnitBase.AniCat.Nor, tar_ani);

        // Idle is registered only for units with a custom normal animation.
        if (string.IsNullOrEmpty(custom_nor_ani) == false)
        {
            string idle_ani = resUnit + "_idle";

			if (unitInfo.m_sCostumeID != (short)(-1))
			{
				JDictCostumeInfo jcosInfo = Info.Costume.GetOriginalCostume((short)unitInfo.m_sCostumeID);
				if (jcosInfo != null)
				{
					string strCostumeSuffix = "_C" + jcosInfo.m_sCostumeID.ToString("000");
					if (AniContainer.single.isExist(idle_ani + strCostumeSuffix))
					{
						idle_ani += strCostumeSuffix;
					}
				}
			}

            AddAniClip(UnitBase.AniCat.Idle, idle_ani);
        }

        // Plays whatever cat was set before Start; an unassigned field is 0, which is Nor.
        PlayAnimation(cat);

        // With PageEditor present, animation runs even when the unit is not rendered.
        animation.cullingType = PageEditor.obj ? AnimationCullingType.AlwaysAnimate : AnimationCullingType.BasedOnRenderers;

        ready = true;
	}

	protected virtual void Update()
	{
        if (update_base != null)
            update_base();
        
		// Event time is game time since PlayAnimation, not clip time, so changing
		// AnimationState.speed does not slow events. Events pause only under sheep or stop motion.
		if (nowEvt != null && sheep == null && isStopMotion == false)
			nowEvt.Update(ref idxEvtKey, Time.timeSinceLevelLoad - timeStartEvt, transform);
	}

    /// <summary>
    /// Removes the normal effect and frees the renderer's materials, its GameObject and the saved
    /// copies.
    /// </summary>
    protected virtual void OnDestroy()
    {
        ToggleUsualEff(false);

        DestroyMeshMaterials();
        DestroySavedMaterials();
    }

    /// <summary>
    /// Destroys each renderer material, clears the renderer references and destroys the renderer's
    /// GameObject. Setting smr to null makes a second call return at once.
    /// </summary>
    public void DestroyMeshMaterials()
    {
        if (null == smr)
            return;

        for (int i = 0; i < smr.sharedMaterials.Length; i++)
        {
            DestroyImmediate(smr.sharedMaterials[i]);
        }

        smr.sharedMaterial = null;
        smr.sharedMaterials = new Material[0];
        smr.sharedMesh = null;

        DestroyImmediate(smr.gameObject);
        smr = null;
    }

    /// <summary>
    /// Frees only the materialOrigin copies created in SavedMaterial; the live materials are freed
    /// by DestroyMeshMaterials.
    /// </summary>
    public void DestroySavedMaterials()
    {
        for (int i = 0; i < listMaterial.Count; ++i)
        {
            SavedMaterial mtl_info = listMaterial[i];
            DestroyImmediate(mtl_info.materialOrigin);
        }

        listMaterial.Clear();
    }


	/// <summary>
	/// Projects the local position onto the ground plane as (x, z).
	/// </summary>
	public Vector2 GetPos()
	{
		Vector3 v = transform.localPosition;
		return new Vector2(v.x, v.z);
	}

    public Vector3 GetPosV3()
    {
        Vector3 v = transform.localPosition;
        return new Vector3(v.x, v.y, v.z);
    }

    /// <summary>
    /// The forward direction projected onto (x, z); it is not renormalised, so its length shrinks
    /// when the unit is pitched.
    /// </summary>
    public Vector2 GetDir()
    {
        Vector3 v = transform.TransformDirection(Vector3.forward);
        return new Vector2(v.x, v.z);
    }

	/*
		Nor_normal
		Nor_Pilot_normal
	*/
	public string MakeAniName(AniCat cat)
	{
        // Nor gives "_normal" and StepBack gives "_stepb". Spc0 to Spc2 use the matching skill's
        // lowercase resource, or empty if there are too few skills. Others use the lowercase enum
        // name, for example Atk0 gives resUnit + "_atk0". Custom and costume suffixes are not
        // applied here.
        string ani_name = string.Empty;
        if (cat == AniCat.Nor)
        {
            ani_name = resUnit + "_normal";
        }
        else if (cat == AniCat.StepBack)
        {
            ani_name = resUnit + "_stepb";
        }
        else if (cat >= AniCat.Spc0 && cat <= AniCat.Spc2)
        {
            int skId = (int)cat - (int)AniCat.Spc0;
            if (skId < skill_info.Count)
                ani_name = skill_info[skId].m_strRes_Ani.ToLower();
            else
                return string.Empty;
        }
        else
        {
            ani_name = resUnit + "_" + cat.ToString().ToLower();
        }

        return ani_name;
	}

    public bool IsExistAniAsset(AniCat cat)
    {
        string ani_name = MakeAniName(cat);
        return AniContainer.single.isExist(ani_name);
    }

	/// <summary>
	/// Registers the slot lazily. If loading fails the slot stays empty, and PlayAnimation then
	/// returns without switching.
	/// </summary>
	public void LoadAndPlayAnim(AniCat cat)
	{
		if (!IsExistAni(cat))
		{
			AddAniClip(cat, MakeAniName(cat));
		}

		PlayAnimation(cat);
	}

	public float GetEvtElapsed()
	{
		if (nowEvt == null)
			return 0;

		return nowEvt.GetTime(idxEvtKey);
	}

	protected void AddAniClip(AniCat cat, string ani_name)
	{
		AddAniClip( cat, ani_name, string.Empty);
	}

	protected void AddAniClip(AniCat cat, string ani_name, string evt_name)
	{
		// Names are stored before loading, and AddAniClip(cat) clears the clip name again if
		// loading fails.
		ani_names[(int)cat] = ani_name;
		evt_names[(int)cat] = evt_name;
		AddAniClip( cat);
	}

	protected void AddAniClip(AniCat cat)
	{
		string ani_name = ani_names[(int)cat];
		if ( string.IsNullOrEmpty(ani_name) )
			return;

		if (info != null)
		{
			// Non-hero units check the container first; heroes go straight to GetAnimation. Either
			// way a missing clip clears the slot, so IsExistAni reports false.
			if (!info.isHero)
			{
				if (!AniContainer.single.isExist(ani_name))
				{
					ani_names[(int)cat] = string.Empty;
					return;
				}
			}
		}

		AnimationClip aniClip = AniContainer.single.GetAnimation(ani_name);
		if (aniClip)
		{
			animation.AddClip(aniClip, ani_name);
		}
		else
		{
			ani_names[(int)cat] = string.Empty;
			return;
		}
		
		// Events are attached only after the clip itself was added.
		string evt_name = evt_names[(int)cat];
		if (string.IsNullOrEmpty(evt_name))
			return;

		aniEvt[(int)cat] = EventContainer.single.GetAniEvents(evt_name);
	}

    public bool IsExistAni(AniCat catCheck)
    {
        if (catCheck >= AniCat.Max)
            return false;

        string ani_name = ani_names[(int)catCheck];

        return string.IsNullOrEmpty(ani_name) == false;
    }

	public void SetAniSpd(float spd)
	{
		SetAniSpd(cat, spd);
	}
	/// <summary>
	/// Expects the slot to hold a registered clip; unlike GetAniLength, there is no empty-name
	/// check.
	/// </summary>
	public void SetAniSpd(AniCat catTo, float spd)
	{
		string ani_name = ani_names[(int)catTo];
		animation[ani_name].speed = spd;
	}

	public float GetAniSpd()
	{
		return GetAniSpd(cat);
	}

	public float GetAniSpd(AniCat catTo)
	{
		string ani_name = ani_names[(int)catTo];
		return animation[ani_name].speed;
	}

	//애니메이션에 사용하고있는 모든 이벤트를 리로드한다.
	public void ReloadEvent(string name)
	{
		for (int i = 0; i < (int)AniCat.Max; i++)
		{
			if (evt_names[i] == null)
				continue;

			if (evt_names[i].ToLower() != name)
				continue;

			Debug.Log("Replaced event '" + name + "' in unit");
			aniEvt[i] = EventContainer.single.GetAniEvents(name);
		}

	}

	/// <summary>
	/// Spawns or removes the unit's persistent normal effect. Turning it on is skipped under sheep
	/// and when one already exists; removal is delayed.
	/// </summary>
	public void ToggleUsualEff(bool on)
	{
		if (!existNorEff)
			return;

		if (on)
		{
            if (sheep)
                return;

			if (uidNorEff == -1 && EffManager.single)
			{
				Effect e = EffManager.single.Add(norEff, transform);
				if (e != null)
					this.uidNorEff = e.uid;
			}
		}
		else
		{
			if (uidNorEff != -1)
			{
				if (EffManager.single)
					EffManager.single.RemoveEffDelayed(uidNorEff);
				uidNorEff = -1;
			}
		}
	}

	public virtual void PlayAnimation(AniCat catTo)
	{
		// The normal effect is switched on even when the Nor clip is missing.
		if (existNorEff && catTo == AniCat.Nor)
			ToggleUsualEff(true);

		string ani_name = ani_names[(int)catTo];
		if ( string.IsNullOrEmpty(ani_name))
			return;

		// A positive blend time is used once and reset, so the following switch is an immediate
		// Rewind and Play.
		if (timeAniBlend > 0)
		{
			animation.CrossFade(ani_name, timeAniBlend);
			timeAniBlend = 0;
		}
		else
		{
			animation.Rewind();
			animation.Play(ani_name);
		}

		AnimationState aniState = animation[ani_name];
		if (aniState.wrapMode == WrapMode.Loop)
		{
			// Looping clips start at a random point so that identical units do not move in sync.
			aniState.time = UnityEngine.Random.Range(0f, aniState.length);
		}

		// The event timeline restarts: key index -1 and a start time of now.
		cat = catTo;
		nowEvt = aniEvt[(int)cat];
		idxEvtKey = -1;
		timeStartEvt = Time.timeSinceLevelLoad;

	}

	public float GetAniLength()
	{
		return GetAniLength(cat);
	}

	public float GetAniLength(AniCat cat)
	{
		string ani_name = ani_names[(int)cat];
		if (string.IsNullOrEmpty(ani_name))
			return 0;
		return animation[ani_name].length;
	}

	public void SetAniPos(float pos)
	{
		string ani_name = ani_names[(int)cat];
		animation[ani_name].time = pos;
	}

	public float GetAniPos()
	{
		string ani_name = ani_names[(int)cat];
		if (string.IsNullOrEmpty(ani_name))
			return 0;
		return animation[ani_name].time;
	}

	public bool IsAniPaused()
	{
		string ani_name = ani_names[(int)cat];
		return animation[ani_name].speed == 0;
	}

	public void PauseAni()
	{
		string ani_name = ani_names[(int)cat];
		animation[ani_name].speed = 0f;
	}

	public void ResumeAni()
	{
		string ani_name = ani_names[(int)cat];
		animation[ani_name].speed = 1f;
	}

	/// <summary>
	/// Shifts the event start time so that elapsed time equals pos. For example, pos 0.4 makes
	/// Update see 0.4 s on the next frame; the event keys are rewound to match.
	/// </summary>
	public void ReverseAni(float pos)
	{
		SetAniPos(pos);
		if (nowEvt != null)
		{
			timeStartEvt = Time.timeSinceLevelLoad - pos;
			nowEvt.Reverse(ref idxEvtKey, pos);
		}
	}

	public bool IsAniPlaying( AniCat aniCat = AniCat.Max)
	{
		// Reports the AnimationState's enabled flag for the chosen slot, or false for an empty
		// slot.
		string ani_name = aniCat == AniCat.Max ?  ani_names[(int)cat] : ani_names[(int)aniCat];
		if (string.IsNullOrEmpty(ani_name))
			return false;

		return animation[ani_name].enabled;
	}

	public bool IsAniLoop()
	{
		string ani_name = ani_names[(int)cat];
		if (string.IsNullOrEmpty(ani_name))
			return false;

		return animation[ani_name].wrapMode == WrapMode.Loop;
	}

	public bool IsStepAni( AniCat catTo = AniCat.Max)
	{
		AniCat _cat = catTo == AniCat.Max ? cat : catTo;
		return _cat == AniCat.Step || _cat == AniCat.StepBack;
	}

	public bool IsAtkAni( AniCat catTo = AniCat.Max)
	{
		// Covers values 12 to 21, that is Atk0 to AtkMax plus the three special slots.
		AniCat _cat = catTo == AniCat.Max ? cat : catTo;
        return _cat >= AniCat.Atk0 && _cat <= AniCat.Spc2;
	}
    public bool IsNorAtkAni(AniCat catTo = AniCat.Max)
    {
        AniCat _cat = catTo == AniCat.Max ? cat : catTo;
        // Covers values 12 to 18, normal attacks including AtkMax but excluding the special slots.
        return _cat >= AniCat.Atk0 && _cat <= AniCat.AtkMax;
    }

	#endregion
}
