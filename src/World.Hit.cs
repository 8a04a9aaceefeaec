/*
 * Resolves hits on the host and rebuilds them from packets elsewhere. EventHit runs for an
 * effect's hit event. It derives damage inputs from the attacker's current animation (skill slot,
 * normal attack or tag-out) and tests each eligible target's bounds. For each struck unit it
 * applies damage, buffs, push and feedback, and stores one Painer record; all records go out
 * together in a single packet. ReadHit parses that packet in the same field order, passes each
 * record to Painer.Process, and repeats the shared feedback. Both methods write World fields such
 * as hit_chunk, m_attacker, hit_real_col and hit_real_str_col, and PlayHitSound reads the flags
 * from hit_chunk.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class World : MonoBehaviour {
    /// <summary>
    /// Handles a hit event fired by an effect. It returns at once on non-hosts, so only the host
    /// calculates damage. It also returns when the effect or its owning unit is missing, but
    /// BuildHitChunk has already refreshed hit_chunk by then.
    /// </summary>
    private void EventHit(Transform transUnit, EventSys.EventKey key) {
        var bDefault = true;
        if(!Watcher.isHost)
            return;

        BuildHitChunk(key);

        var effect = transUnit.GetComponent<EffectSys.Effect>();
        if(effect == null || effect.transUnit == null)
            return;

        // Records the consume-one request as a flag bit. The consume step further down then
        // removes the effect itself instead of queueing it in listRemoveEff.
        if(effect.template.consumeOne)
            hit_chunk |= hit_chunk_consume_one;

        m_attacker = effect.transUnit.GetComponent<UnitBattle>();
        // True when the attacker is the main hero. It is used later, together with isMyPain, to
        // decide whether the camera shakes.
        var bCheckDmgStat = m_attacker == mainHero;

        var bBlock = false;

        var bDef = false;

        var push_fixed = 0f;
        isMyPain = false;
        // The optional third event value is a fixed push. Positive values are kept only on hits
        // flagged as down hits; negative values always pass through.
        if(key.values.Length > 2) {
            push_fixed = key.values[2];
            if((hit_chunk & hit_chunk_down) == 0 && push_fixed > 0f)
                push_fixed = 0f;
        }

        var baseDamage = key.values[0];
        var rate_pow = 1f;

        var add_dmg = 0f;
        var dmg_rate = 1f;

        // Attribute and range type default to the attacker's normal attack. A skill hit replaces
        // them with the skill's own types.
        var attr_type = m_attacker.info.m_norAttrType;
        var rng_type = m_attacker.info.m_norRangeType;

        JDict.AbStateInfo ability = new JDict.AbStateInfo();

        JDict.DictSkillInfo dsi = null;
        // lv = -1 means "not set by a skill". It is filled from the unit's experience level
        // further down.
        int lv = -1;
        byte grade = 1;

        // Offsets of the creating animation from the first skill animation and from the first
        // attack animation. Offsets 0 to 2 select a skill slot, and 0 to 5 select a normal attack.
        int cur_skill_idx = (int)effect.aniCreated - (int)UnitBase.AniCat.SelSkill00;
        int cur_skill_idx_ex = (int)effect.aniCreated - (int)UnitBase.AniCat.Atk0;

        short magicEff = -1;
        if(cur_skill_idx >= 0 && cur_skill_idx < 3) {
            dsi = m_attacker.skill_info[cur_skill_idx];

            add_dmg = (float)m_attacker.skill_add_damage[cur_skill_idx];
            dmg_rate = (float)m_attacker.skill_damage_rate[cur_skill_idx];

            // charged_power holds the Atk0 charge at index 0 and the skill slots from index 1. For
            // example, skill slot 2 reads charged_power[3].
            rate_pow = (float)m_attacker.charged_power[cur_skill_idx + 1];

            attr_type = m_attacker.skill_info[cur_skill_idx].m_eAttrType;
            rng_type = m_attacker.skill_info[cur_skill_idx].m_eRangeType;

            lv = (byte)m_attacker.unitInfo.m_listSkillLv[cur_skill_idx];
            grade = (byte)m_attacker.unitInfo.m_byUnitGrade;

            // Hit.incBuff picks which of the skill's magic effects this hit applies. An index
            // outside the list leaves magicEff at -1, so no buff is applied.
            if(Hit.incBuff >= 0 && Hit.incBuff < dsi.m_listMagicEffect.Count)
                magicEff = (short)dsi.m_listMagicEffect[Hit.incBuff];
        } else if(cur_skill_idx_ex >= 0 && cur_skill_idx_ex < 6) {
            // Normal attacks from non-hero units use the shared monster damage rate instead of 1.
            if(!m_attacker.info.isHero)
                dmg_rate = (float)Info.Statics.m_fHeroMonsterNormalAttackDamageRate;

            if(Hit.incBuff >= 0 && Hit.incBuff < m_attacker.info.m_listSpecialEff.Count) {
                // When isNorAtkAddBuff is set, the special effect is used only while the
                // attacker's Blind or Silence buff value is nonzero.
                if(Hit.isNorAtkAddBuff) {
                    if(m_attacker.buffVal[(int)Def.ExtraBuffType.BuffAdd_Blind] != 0f ||
                        m_attacker.buffVal[(int)Def.ExtraBuffType.BuffAdd_Silence] != 0f)
                        magicEff = m_attacker.info.GetSpecialEff(Hit.incBuff);
                } else {
                    magicEff = m_attacker.info.GetSpecialEff(Hit.incBuff);
                }
            }
        } else if(effect.aniCreated == UnitBase.AniCat.Tagout) {
            if(Hit.incBuff >= 0 && Hit.incBuff < m_attacker.info.m_listSpecialEff.Count)
                magicEff = m_attacker.info.GetSpecialEff(Hit.incBuff);
        }

        // Stores the chosen effect id, which is -1 when there is none, in idRecentBuff before any
        // target is tested.
        idRecentBuff = magicEff;
        if(magicEff != -1) {
            var eff = Info.MagicEff.GetEffect(magicEff);
            if(eff != null && eff.m_eAbState != AbnormalState.None) {
                // An abnormal-state effect gets a strength derived from the attacker's experience.
                // That strength is later compared by GetAbStateRatio when the buff chance is
                // rolled.
                var dmg = Info.Unit.GetEffPointVal((int)m_attacker.unitInfo.m_nUnitExp);
                ability = new JDict.AbStateInfo(eff.m_eAbState, dmg);
            }
        }

        if(lv < 0)
            lv = (byte)Info.Unit.GetUnitLv((int)m_attacker.unitInfo.m_nUnitExp);

        // Atk0 always takes its charge from slot 0. This overwrites any earlier rate_pow.
        if(effect.aniCreated == UnitBase.AniCat.Atk0)
            rate_pow = (float)m_attacker.charged_power[0];

        if(rate_pow != 1f)
            baseDamage *= rate_pow;

        var dmg_add_attr = 0f;
        var dmg_add_range = 0f;
        var dmg_add_type = 0f;

        // These attribute, range and type bonuses are added to the attack value in the numerator
        // of fDmgPow below.
        if(attr_type == JDict.SkillAttrType.Physic) {
            dmg_add_attr = (float)m_attacker.buffVal[(int)Def.ExtraBuffType.DmgPhysicUp];
        } else if(attr_type == JDict.SkillAttrType.Magic) {
            dmg_add_attr = (float)m_attacker.buffVal[(int)Def.ExtraBuffType.DmgMagicUp];
        }

        if(rng_type == JDict.SkillRangeType.Near) {
            dmg_add_range = (float)m_attacker.buffVal[(int)Def.ExtraBuffType.DmgNearUp];
        } else if(rng_type == JDict.SkillRangeType.Shoot) {
            dmg_add_range = (float)m_attacker.buffVal[(int)Def.ExtraBuffType.DmgDistantUp];
        }

        dmg_add_type = (float)m_attacker.buffVal[(int)Def.ExtraBuffType.DmgTypeUp];

        // Allies/Enemies
        var list = new List<UnitBattle>();
        // The attacker normally hits the side opposite to its own. The friendly key flips that
        // choice: a friendly attacker then hits listFriendly instead of listEnemyZone.
        var bFriendlyFire = key.Contains("friendly");
        var bAllies = m_attacker.friendly;
        if(bFriendlyFire)
            bAllies = !bAllies;
        if(bAllies)
            list.AddRange(listEnemyZone);
        else
            list.AddRange(listFriendly);

        // interval
        var aniKey = string.Empty;
        var nexttime = 0f;
        var bInterval = false;
        // Builds a per-attacker key so the same unit is not hit again by this source until
        // next_time has passed. Example: attacker uid 7, effect uid 42 and group 1 give "7_42_1".
        // With eff_group, all effects of the same name share one key.
        if(key.Contains("next_time")) {
            nexttime = key.GetValue("next_time");
            aniKey = m_attacker.uid + "_";
            if(key.Contains("eff_group")) {
                aniKey += effect.eff_name;
            } else {
                aniKey += effect.uid;
                if(key.Contains("group"))
                    aniKey += "_" + key.GetValue("group").ToString();
            }
        }

        // painrage
        var painrage = 0f;
        if(key.Contains("pain_rage_point"))
            painrage = key.GetValue("pain_rage_point");

        // target
        var bUseTarget = key.Contains("use_tar");

        // Melee hits push along the attacker's facing, flattened onto the ground. Ranged hits
        // replace this per target with the reversed bound hit direction.
        var dirDamage = Vector3.forward;
        if(!Hit.isRange) {
            dirDamage = m_attacker.transform.TransformDirection(Vector3.forward);
            dirDamage.y = 0f;
            dirDamage.Normalize();
        }

        // 지정한 이펙트의 위치까지 넉백하기
        var push_to_arrive = key.Contains("push_to_arrive");
        var push_pos = Vector2.zero;
        var push_dist = 0f;
        var push_rnd = 0f;
        // Knockback toward the arrived child effect. If that child is missing, the feature is
        // turned off for this hit.
        if(push_to_arrive) {
            var game_eff = effect.GetChild("arrived");
            if(game_eff == null) {
                push_to_arrive = false;
            } else {
                var pos = game_eff.transform.position;
                push_pos = new Vector2(pos.x, pos.z);
                push_rnd = key.GetValue("push_random");
                push_dist = key.GetValue("push_to_arrive");
            }
        }

        // A fresh Painer list is created for each call. It is filled only while Watcher.activated
        // is true.
        listPainer = new List<Painer>();

        var factor_time = Watcher.ExtractRate(hit_data_slow);
        var factor_quake = Watcher.ExtractRate(hit_data_quake);

        hit_real_col = 0;
        hit_real_str_col = string.Empty;
        // Color bits are checked blue, then purple, then green, so blue wins when several are set.
        // The code is 0 when none is set, which gives an empty suffix.
        if((hit_chunk & hit_chunk_blue) != 0) {
            hit_real_col = 2;
            hit_real_str_col = "blue";
        } else if((hit_chunk & hit_chunk_purple) != 0) {
            hit_real_col = 3;
            hit_real_str_col = "purple";
        } else if((hit_chunk & hit_chunk_green) != 0) {
            hit_real_col = 1;
            hit_real_str_col = "green";
        }

        // make_tuff only ever raises a boss or hero's timeToTuff to now plus this many seconds. It
        // never shortens it.
        var tuffTime = 0f;
        if(key.Contains("make_tuff"))
            tuffTime = key.GetValue("make_tuff");

        var bStandFirst = key.Contains("only_stand");
        var bDownOnly = key.Contains("only_down");
        var bTuffAsDown = key.Contains("ignore_down_tuff");

        var hp_abs_add_to_attacker = 0f;
        var hp_abs_sub_to_attacker = 0f;
        // Skips summoned units, god-mode units (unless friendly fire), non-targets when use_tar is
        // set, and units filtered out by only_stand or only_down.
        foreach(UnitBattle a in list) {
            if(a.summoned)
                continue;

            if(a.IsGodMode() && !bFriendlyFire)
                continue;


            if(bUseTarget && effect.transTarget != a.transform)
                continue;

            if(bStandFirst && (a.cat == UnitBase.AniCat.Down || a.cat == UnitBase.AniCat.Die))
                continue;

            if(bDownOnly && a.cat != UnitBase.AniCat.Down)
                continue;

            var fCri = m_attacker.GetCriticalRatio(a);
            var fDodge = m_attacker.GetDodgeRatio(a);
            var fDef = a.GetDefPow(attr_type);

            // A piercing hero hitting a hero that is neither immune nor piercing loses a share of
            // damage. With a reduce value of 0.3, pierce_ratio becomes 0.7.
            var bPierceDmgReduce = m_attacker.info.isHero &&
                m_attacker.info.m_bPierceUnit &&
                a.info.isHero &&
                !a.info.m_bImmuneUnit &&
                !a.info.m_bPierceUnit &&
                Info.Statics.m_fDamageReduce_PierceToNormal > 0f;
            var pierce_ratio = bPierceDmgReduce ? 1f - (float)Info.Statics.m_fDamageReduce_PierceToNormal : 1f;

            var fImmuneRatio = Mathf.Min(1f, m_attacker.GetImmuneRatio(attr_type, a));
            var bPvpPierce = isLbyBattle || m_eWorldType == World.Type.TWR_Battle;
            var fPierceImmune = m_attacker.IsPierceAtk(fImmuneRatio, bPvpPierce);
            // Unless IsPierceAtk lets the attack pierce, the immune ratio (capped at 1) further
            // scales pierce_ratio.
            pierce_ratio *= fPierceImmune ? 1f : fImmuneRatio;

            // These target-side values are subtracted from the target's defense in the damage
            // formula. They lower the defense that counts.
            var fTargetMagic = (float)a.buffVal[(int)Def.ExtraBuffType.DmgMagicItemIgnore];
            if(attr_type == JDict.SkillAttrType.Physic)
                fTargetMagic += (float)a.buffVal[(int)Def.ExtraBuffType.DmgPhysicItemIgnore];
            else if(attr_type == JDict.SkillAttrType.Magic)
                fTargetMagic += (float)a.buffVal[(int)Def.ExtraBuffType.DmgMagicMagicIgnore];
            // The target defends when it is in def_mode and the hit deals damage. A defended hit
            // keeps 30% of its damage on raid grids and 10% elsewhere.
            var bDefMode = ((hit_chunk & hit_chunk_no_dmg) == 0) && a.def_mode == bDefault;
            var fDmgAddOfDef = bDefMode ? (grid.for_raid ? 0.3f : 0.1f) : 1f;

            // TouchForceToZero forces the defence handling below. It comes after fDmgAddOfDef is
            // set, so the damage factor stays at 1.
            if(a.buffVal[(int)Def.ExtraBuffType.TouchForceToZero] > 0f)
                bDefMode = true;

            // Only the first bound that registers a hit is processed. The break at the end of this
            // body stops after one bound per target.
            foreach(BoundReal b in a.listBound) {
                Vector3 hit_pos, hit_dir;
                if(!Hit.IsHit(b.GetCapsule(), out hit_pos, out hit_dir))
                    continue;
                b.last_time_hit = Time.unscaledTime;

                var push = key.values[1];

                if(Hit.isRange) {
                    dirDamage = -hit_dir;
                    dirDamage.Normalize();
                }

                // hit_dir is repurposed to point from the hit toward the attacker's core. It aims
                // the hit effect and is no longer the ranged push direction.
                hit_dir = m_attacker.core.position - hit_pos;
                hit_dir.Normalize();

                // If this key is already recorded on the unit, this bound is skipped. Otherwise
                // the key is recorded for nexttime seconds.
                if(nexttime > 0f) {
                    if(a.ContainsHit(aniKey))
                        continue;

                    a.RecordHit(aniKey, nexttime);
                }

                var fDmgCri = 1f;
                var fCriAttack = 0f;
                // A critical hit multiplies damage by the critical ratio. It also adds
                // AttackUpOnCritical, divided by that ratio, to the attack numerator.
                if(UnityEngine.Random.Range(0f, 1f) < fCri) {
                    fDmgCri = Info.Statics.m_fCriticalDamageRatio;
                    fCriAttack = (float)m_attacker.buffVal[(int)Def.ExtraBuffType.AttackUpOnCritical] / (float)Info.Statics.m_fCriticalDamageRatio;
                }

                // A dodge roll does not change dmg. It skips buffs, Hit, absorb and reflect, but
                // the number is still shown and skill energy is still granted.
                bool bDodge = UnityEngine.Random.Range(0f, 1f) < fDodge;
                // Defense scales damage between the minimum ratio and 1. Example: defense 50,
                // ignore 0, attack_ori 100, minimum 0.2 give 0.5 × 0.8 + 0.2 = 0.6. Then attack
                // 100 plus bonuses of 20 gives 0.6 × 1.2 = 0.72.
                var fDmgPow = Mathf.Max(0f, 1f - ((fDef - fTargetMagic) / (float)m_attacker.attack_ori)) * (1f - Info.Statics.m_fMinDamageRatio) + Info.Statics.m_fMinDamageRatio;
                fDmgPow *= ((float)m_attacker.attack + dmg_add_type + dmg_add_attr + dmg_add_range + fCriAttack) / (float)m_attacker.attack_ori;
                fDmgPow = Mathf.Max(0f, fDmgPow);

                if(m_attacker.buffVal[(int)Def.ExtraBuffType.DmgAddByDef] != 0f) {
                    fDmgPow *= 1f + (float)m_attacker.buffVal[(int)Def.ExtraBuffType.DmgAddByDef];
                }

                if(a.buffVal[(int)Def.ExtraBuffType.DmgImmune] > 0f)
                    fDmgPow = 0f;

                if(a.sheep != null)
                    fDmgPow *= 0.67f;

                // Continuing the example with add_dmg 0, dmg_rate 1, no critical, baseDamage 1.5,
                // no defence and no pierce: 100 × 0.72 × 1.5 = 108.
                var added_dmg = ((float)m_attacker.attack_ori + add_dmg) * dmg_rate;
                var dmg_skill = added_dmg * fDmgCri * fDmgPow;
                var dmg = Mathf.Max(0f, dmg_skill * baseDamage * fDmgAddOfDef * pierce_ratio);
                if(isTutorial && mainHero == a)
                    dmg = 0f;
                if(single.result_decided)
                    dmg = 0f;

                // A landed hit gives the attacker energy capped by baseDamage. The target gains
                // energy in proportion to the percent of its max HP taken: 50 damage on 1000 HP
                // counts as 5. A defended hit spends the target's defence energy instead.
                if((hit_chunk & hit_chunk_no_dmg) == 0) {
                    if(!bDefMode) {
                        var gain_skill_energy = ((float)Info.Statics.m_fSkillEnergyHit + (float)m_attacker.skenergy_bonus) * Mathf.Min(1f, baseDamage);
                        m_attacker.AddSkillEnergy(gain_skill_energy);
                        a.AddSkillEnergy((float)Info.Statics.m_fSkillEnergyHitted * (dmg / (float)a.hpMax * 100f) * Mathf.Max(1f, GetAdditionalHPRatio(false) * 0.4f));
                    } else {
                        a.UseSkillEnergy((float)Info.Statics.m_fSkillEnergyDefence, 0);
                    }
                }

                // The push points toward the arrived position, with x jittered within
                // ±push_random. Its strength is the distance times the push_to_arrive value; for
                // example, a distance of 4 with a value of 0.5 gives 2.
                if(push_to_arrive) {
                    var ss = Random.Range(-push_rnd, push_rnd);
                    dirDamage = new Vector3(push_pos.x + ss, 0f, push_pos.y) - a.transform.localPosition;
                    dirDamage.y = 0f;
                    push = dirDamage.magnitude * push_dist;
                    dirDamage.Normalize();
                }

                bool bMagicFailed = false;
                bool bFreezed = false;
                var bJumping = a.jumpBegin != -1;

                // slowDown is set on every struck target, including ones that dodge.
                a.slowDown = factor_time;
                if(!bDodge) {
                    if(magicEff >= 0 && a.state != UnitBattle.State.Die) {
                        // ability 가 있다면 해제 여부는 체크하고 들어간다
                        var bAdd = true;
                        // Abnormal-state buffs roll against GetAbStateRatio. A damaging hit cannot
                        // apply them while the target is in the Def or Bloking state.
                        if(ability.m_type != AbnormalState.None) {
                            bAdd = UnityEngine.Random.Range(0f, 1f) <= m_attacker.GetAbStateRatio(a, ability);
                            if((hit_chunk & hit_chunk_no_dmg) == 0) {
                                if(a.state == UnitBattle.State.Def || a.state == UnitBattle.State.Bloking)
                                    bAdd = false;
                            }
                        }

                        if(bAdd) {
                            if(IsWorldTypeBattle()) {
                                var all_dmg_rate = 1f;
                                var fAnormalReduce = a.info.m_fAnormalReduce;
                                // When an enemy attacker hits a friendly unit, the target's
                                // anomaly reduction is scaled by m_abStateRatio_enemy. For
                                // non-hero attackers using hero skills, all buff damage is also
                                // scaled.
                                if(!m_attacker.friendly && a.friendly) {
                                    fAnormalReduce *= m_abStateRatio_enemy;

                                    if(!m_attacker.info.isHero && dsi != null && dsi.isHeroSkill)
                                        all_dmg_rate *= (float)Info.Statics.m_fHeroMonsterNormalAttackDamageRate;
                                }
                                AddBuffWithAllRatio(magicEff, a, (byte)lv, grade, true, true,
                                    fAnormalReduce, all_dmg_rate, 0);
                            } else if(m_eWorldType == World.Type.Raid) {
                                var all_dmg_rate = 1f;
                                if(!m_attacker.friendly && a.friendly) {
                                    all_dmg_rate = m_abStateRatio_enemy;
                                }
                                AddBuffWithDurationRatio(magicEff, a, (byte)lv, grade, true, true,
                                    all_dmg_rate, 0);
                            } else {
                                AddBuff(magicEff, a, (byte)lv, grade, true, true, 0);
                            }

                            if(PagePlay.obj)
                                PagePlay.obj.RefreshBuffIcon(a);
                        } else {
                            // The failure is kept for the painer's immune-buff flag.
                            bMagicFailed = true;
                            if(PagePlay.obj)
                                PagePlay.obj.AddWord(hit_pos, STR.Get("UI0696")); // 면역
                        }
                    }

                    bFreezed = a.buffVal[(int)Def.ExtraBuffType.Freeze] != 0f;

                    // 무거운 몬스터는 밀림이 절반만 적용
                    if(a.info.m_jActionInfo.heavy)
                        push *= 0.5f;

                    // Damaging hits go through a.Hit. The damage is reported negative to the raid
                    // tally, and friendly targets add their HP fraction to the damage rate.
                    if((hit_chunk & hit_chunk_no_dmg) == 0) {
                        a.Hit(dirDamage, dmg, push, push_fixed,
                            (hit_chunk & hit_chunk_down) != 0,
                            bFreezed,
                            bTuffAsDown);

                        SetRaidUserDmg(a.friendly, -dmg);

                        if(a.friendly)
                            AddDamageRate(dmg / (float)a.hpMax);

                        // 일반 공격인 경우
                        if(dsi == null && !bDefMode) {
                            m_attacker.last_nor_hit_time = Time.timeSinceLevelLoad;
                            m_attacker.CheckExtensionPenaltyRollInHit();
                        }
                    } else {
                        // A hit that deals no damage only adds push, and only when the target is
                        // not in tuff mode or is defending.
                        if(!a.IsTuffMode(bTuffAsDown) || bDefMode)
                            a.push += new Vector2(dirDamage.x, dirDamage.z) * push;
                    }

                    if(isTutorial && !a.friendly)
                        PageMgr.CheckAutoStartTalkBox(JDict.EAutoStartType.eAttackHit, string.Empty, false);

                    if((hit_chunk & hit_chunk_no_dmg) == 0) {
                        // 흡혈효과
                        if(m_attacker.buffVal[(int)Def.ExtraBuffType.DmgAbsorb] != 0f && !bDefMode) {
                            // Absorb heals the attacker by a share of the hit, scaled by the same
                            // factors as dmg. The amount is summed so the net HP change can be
                            // shown once.
                            var ab_dmg = (float)m_attacker.buffVal[(int)Def.ExtraBuffType.DmgAbsorb] *
                                baseDamage * fDmgAddOfDef * pierce_ratio * dmg_skill / (float)m_attacker.attack_ori;
                            ab_dmg *= GetAdditionalHPRatio(true);
                            m_attacker.ChangeHP(ab_dmg, false);

                            hp_abs_add_to_attacker += ab_dmg;
                        }

                        // 감전
                        if(a.buffVal[(int)Def.ExtraBuffType.DmgContra] > 0f) {
                            // Reflect damage hurts the attacker; it is zero for the main hero in
                            // the tutorial. It is summed as a negative amount.
                            var cnt_dmg =
                                (float)a.buffVal[(int)Def.ExtraBuffType.DmgContra] *
                                baseDamage * dmg_skill / (float)m_attacker.attack_ori;
                            if(isTutorial && mainHero == a)
                                cnt_dmg = 0f;
                            m_attacker.ChangeHP(-cnt_dmg, true);

                            hp_abs_sub_to_attacker -= cnt_dmg;
                        }
                    }

                    // Marks that the main hero took a hit that was not dodged. This drives the
                    // camera shake and the combo achievements.
                    if(a == mainHero)
                        isMyPain = true;
                }

                if((hit_chunk & hit_chunk_body_col) != 0)
                    a.BodyColor(hit_real_col);
                else if(!a.IsBodyColoring()) {
                    if((hit_chunk & hit_chunk_no_eff) == 0)
                        a.Twinkle(hit_real_col);
                }

                // Sampled after a.Hit, so it reflects the state that hit produced.
                var bTuffMode = a.IsTuffMode(bTuffAsDown);
                if(!bDefMode && tuffTime > 0f) {
                    if(a.isBoss || a.info.isHero)
                        a.timeToTuff = Mathf.Max(a.timeToTuff, Time.timeSinceLevelLoad + tuffTime);
                }

                // bDef makes the defence delay and sound run once after the loop. A tryBlocking
                // target turns the hit into a block unless the skill is a pressure skill.
                if(bDefMode) { // 방어 성공
                    string strHitDef = "hit_defence";
                    EffectSys.EffManager.single.Add(strHitDef, a.transform);

                    bDef = true; // 방어 이펙트 표시를 한번만 하기 위해.

                    if(a.tryBlocking && (dsi == null || !dsi.m_bPressure))
                        Blocking(m_attacker, a);
                    else {
                        a.Twinkle(0.15f, 2);
                        a.Defence();

                        cam.StartQuake(0.4f);
                    }
                } else { // 일반 공격시
                    // Set for every hit that is not defended, including dodged ones. It enables
                    // the hit-stop and the combo after the loop.
                    bBlock = true;

                    if((hit_chunk & hit_chunk_no_eff) == 0) {
                        string strHitEffect = string.Empty;
                        // A custom effect index below 0xFF picks a numbered effect; for example, 3
                        // gives hit_custom03. Otherwise a slash or blow name plus the color suffix
                        // is used, such as hit_slashblue.
                        if(hit_data_eff < 0xFF)
                            strHitEffect = "hit_custom" + hit_data_eff.ToString("00");
                        else {
                            if((hit_chunk & hit_chunk_slash) != 0)
                                strHitEffect =
                                    ((hit_chunk & hit_chunk_inv) != 0) ? "hit_slashinv" : "hit_slash";
                            else
                                strHitEffect = "hit_blow";
                            strHitEffect += hit_real_str_col;
                        }
                        var eff = EffectSys.EffManager.single.Add(strHitEffect, hit_pos);
                        if(eff)
                            eff.transStarter.LookAt(hit_pos + hit_dir);
                    }

                    // painrage
                    if(a.cat == UnitBase.AniCat.Pain)
                        a.painRage += painrage;

                    if(isMyPain && AchieveTag.obj) {
                        switch(m_eWorldType) {
                            case World.Type.Battle:
                                {
                                    var buf = (short)-1;
                                    switch(m_curDunType) {
                                        case JDict.EDunType.eDunNomal:
                                            buf = (short)JDict.AchieveType.eThisNomalCombo;
                                            break;
                                        case JDict.EDunType.eDunElite:
                                            buf = (short)JDict.AchieveType.eThisEliteCombo;
                                            break;
                                        case JDict.EDunType.eDunHell:
                                            buf = (short)JDict.AchieveType.eThisHellCombo;
                                            break;
                                    }
                                    if(buf != -1 && AchieveTag.obj.GetAchieveContainType(buf))
                                        AchieveTag.obj.SetCurrentTypeValue(buf, false, true);
                                    break;
                                }
                            case World.Type.PVP:
                                if(AchieveTag.obj != null && AchieveTag.obj.GetAchieveContainType((short)JDict.AchieveType.ePvpMaxCombo))
                                    AchieveTag.obj.SetCurrentTypeValue((short)JDict.AchieveType.ePvpMaxCombo, false, true);
                                break;
                        }
                    }

                }

                // When the effect is consumable, bInterval ends the target loop after this first
                // struck unit. Consume-one effects are removed next frame; others are queued with
                // their consume uid.
                if(listConsumeEff.Contains(effect.uid)) {
                    bInterval = true; // 한 루프만 돌기 위해.
                    if((hit_chunk & hit_chunk_consume_one) != 0) {
                        EffectSys.EffManager.single.RemoveEffNextFrame(effect.uid);
                        listConsumeEff.Remove(effect.uid);
                    } else {
                        listRemoveEff.Add(new ConsumeUID(effect.transUnit, effect.consume_uid));
                    }
                }

                if((hit_chunk & hit_chunk_no_dmg) == 0)
                    PagePlay.obj.AddDamage(hit_pos, -Mathf.RoundToInt(dmg),
                                a.friendly, fDmgCri > 1f, bDodge,
                                fImmuneRatio < 1f || bPierceDmgReduce,
                                fPierceImmune);

                #region painer
                // Each struck unit becomes one Painer. Its option bits and compressed position,
                // damage, HP and push are what ReadHit's peers replay.
                if(Watcher.activated) {
                    var unit_watch = Watcher.GetUnit(a.uid);
                    if(unit_watch != null) {
                        unit_watch.Submit((ushort)(UnitToWatch.chunk_ani | UnitToWatch.chunk_angle));
                    }

                    var painer = new Painer();
                    painer.uidNetChar = a.GetNetCharUID();

                    if(bMagicFailed)
                        painer.option |= Painer.option_immune_buff;
                    if(bJumping)
                        painer.option |= Painer.option_prev_jump;
                    if(fDmgCri > 1f)
                        painer.option |= Painer.option_cri;
                    if(bDodge)
                        painer.option |= Painer.option_dodge;
                    if(fImmuneRatio < 1f || bPierceDmgReduce)
                        painer.option |= Painer.option_immune;
                    if(fPierceImmune)
                        painer.option |= Painer.option_pierce;
                    if(a.hp <= 0f)
                        painer.option |= Painer.option_die;

                    // Freeze, defence and tuff are recorded in that order of precedence, so at
                    // most one of them is set.
                    if(bFreezed)
                        painer.option |= Painer.option_freeze;
                    else if(bDefMode) {
                        painer.option |= Painer.option_def;
                        if(a.state == UnitBattle.State.Bloking)
                            painer.option |= Painer.option_blocking;
                    } else if(bTuffMode)
                        painer.option |= Painer.option_tuff;

                    painer.jump = Watcher.CompressPush(push_fixed);

                    var pos = a.transform.localPosition;
                    // Damage is rounded up when stored in the painer, while the popup number above
                    // is rounded to nearest.
                    painer.dmg = (ushort)Mathf.CeilToInt(dmg);
                    painer.energy = (byte)a.GetCurSkillEnergy();
                    painer.hp_rate = Watcher.CompressHPRate(a.GetCurHPRate(null, false));

                    painer.unit_pos[0] = Watcher.CompressPos(pos.x);
                    painer.unit_pos[1] = Watcher.CompressHeight(pos.y);
                    painer.unit_pos[2] = Watcher.CompressPos(pos.z);

                    painer.hit_pos[0] = Watcher.CompressPos(hit_pos.x);
                    painer.hit_pos[1] = Watcher.CompressHeight(hit_pos.y);
                    painer.hit_pos[2] = Watcher.CompressPos(hit_pos.z);

                    painer.hit_dir[0] = Watcher.CompressDir(dirDamage.x);
                    painer.hit_dir[1] = Watcher.CompressDir(dirDamage.y);
                    painer.hit_dir[2] = Watcher.CompressDir(dirDamage.z);

                    painer.hit_push = Watcher.CompressPush(push);

                    listPainer.Add(painer);
                }
                #endregion

                break;
            }

            // A consumable effect stops after one target.
            if(bInterval)
                break;
        }

        // If no target was struck, there is no light, hit-stop, sound or packet.
        if(!bBlock && !bDef)
            return;

        if(ltEvent != null)
            AddLightEvent(ltEvent);

        if(bBlock) {
            m_attacker.recent_hit_ani_uid = m_attacker.ani_uid;

            // A short hit-stop runs unless no_delay is set or hit_rack is off.
            if((hit_chunk & hit_chunk_no_delay) == 0 && hit_rack)
                AddTimerEventDelay(0f, 0.03f, 0.05f, 0.05f);

            if(PagePlayAtk.obj && mainHero == m_attacker && (hit_chunk & hit_chunk_no_combo) == 0)
                PagePlayAtk.obj.AddCombo();
        }

        // The def bit is added to hit_chunk before PlayHitSound and the packet. Peers then get the
        // longer 0.2 delay and the armor sound as well.
        if(bDef) { // 방어 성공시 한번만 실행됨.
            hit_chunk |= hit_chunk_def;
            AddTimerEventDelay(0f, 0.03f, 0.05f, 0.2f);
        } else {
            // The camera shakes only when the main hero attacked or was hit.
            if(factor_quake > 0f) {
                if(bCheckDmgStat || isMyPain) {
                    cam.StartQuake(factor_quake);
                }
            }
        }

        // A net absorb or reflect change sets change_hp, so the packet carries the attacker's HP
        // rate and the shown amount.
        if(PagePlay.obj && (hp_abs_add_to_attacker + hp_abs_sub_to_attacker) != 0f) {
            hit_chunk |= hit_chunk_change_hp;

            // 흡수 or 감전 Displayed Damage
            var pos = m_attacker.transform.localPosition;
            pos.y += m_attacker.height * 0.5f;
            PagePlay.obj.AddDamage(pos, Mathf.CeilToInt(hp_abs_add_to_attacker + hp_abs_sub_to_attacker), m_attacker.friendly,
                false, false, false, false);
        }

        PlayHitSound();

        #region painer
        var bSendNow = false;
        // The field order written here must match the reads in ReadHit exactly. The painer count
        // is written as a single byte.
        if(Watcher.activated && listPainer.Count > 0) {
            var head = (ushort)(Watcher.MakeSendID() + Watcher.action_hit);
            var evt = new JEvtSys.JEventBuff();
            evt.Put(head)
                .Put(hit_chunk)
                .Put(hit_data_slow).Put(hit_data_quake).Put(hit_data_eff)
                .Put(m_attacker.GetNetCharUID()).Put(effect.consume_uid)
                .Put((byte)m_attacker.GetCurSkillEnergy())
                .Put((byte)listPainer.Count);

            if((hit_chunk & hit_chunk_change_hp) != 0) {
                evt.Put(Watcher.CompressHPRate(m_attacker.GetCurHPRate(null, false)));
                evt.Put((short)Mathf.CeilToInt(hp_abs_add_to_attacker + hp_abs_sub_to_attacker));
            }

            foreach(var painer in listPainer) {
                evt.Put(painer.uidNetChar)
                    .Put(painer.energy)
                    .Put(painer.option)
                    .Put(painer.dmg)
                    .Put(painer.hp_rate)
                    .Put(painer.jump)
                    .Put(painer.unit_pos[0]).Put(painer.unit_pos[1]).Put(painer.unit_pos[2])
                    .Put(painer.hit_pos[0]).Put(painer.hit_pos[1]).Put(painer.hit_pos[2])
                    .Put(painer.hit_dir[0]).Put(painer.hit_dir[1]).Put(painer.hit_dir[2])
                    .Put(painer.hit_push);

                // A death in the batch forces the flag that is passed to BroadCastHit.
                if((painer.option & Painer.option_die) != 0) bSendNow = true;
            }

            // The flag is also forced when more than 0.05 s have passed since the last forced
            // send, and sending it restarts that timer.
            if(timeToReliableHit + 0.05f < Time.unscaledTime)
                bSendNow = true;

            if(bSendNow)
                timeToReliableHit = Time.unscaledTime;

            if(Watcher.record != null)
                Watcher.record.RecordTo(evt.m_listBuff);

            if(Watcher.client != null)
                Watcher.BroadCastHit(evt, bSendNow, bSendNow);
        }
        #endregion
    }

    // A guard pressed just before the hit (tryBlocking) blocks it: the target plays its blocking
    // motion untouchable and gets the perfect guard buff, the attacker is stunned, and a block by
    // or against the main hero slows time under the blocking camera.
    public void Blocking(UnitBattle attacker, UnitBattle target) {
        // Clearing tryBlocking means one guard press blocks one hit. god_mode keeps the target
        // from being hit during the motion.
        target.tryBlocking = false;
        target.ChangeState(UnitBattle.State.Bloking);
        target.PlayAnimation(UnitBase.AniCat.Blocking);
        target.god_mode = true;
        target.PerfectGuard();

        // A unit is never stunned by blocking itself.
        if(attacker != null && attacker != target)
            attacker.StunByPerfectGuard(target.GetPos());

        if(target == mainHero || attacker == mainHero) {
            AddTimerEvent(defSpd, defMaintain, defFade);
            if(cam)
                cam.StartSpecial(FieldCamera.Mode.Blocking, target.transform, 0f, defFade, defMaintain);
        }

        // Alternates between the two blocking sounds on successive blocks.
        ContainerSys.SoundContainer.single.Play(blocking_sound_ex ? "blockingex" : "blocking", 1.35f, false);
        blocking_sound_ex = !blocking_sound_ex;
    }

    /// <summary>
    /// Rebuilds a hit from a packet that EventHit wrote, reading fields in the same order.
    /// </summary>
    public void ReadHit(List<byte> list) {
        var evt = new JEvtSys.JEventBuff();
        evt.m_listBuff = list;
        // The raw bytes are recorded before any parsing.
        if(Watcher.record != null)
            Watcher.record.RecordTo(evt.m_listBuff);
        ushort head = 0;
        evt.Get(ref head);

        byte list_size = 0;
        byte tar_skenergy = 0;
        var target_uid = (long)-1;
        // hit_chunk and the slow, quake and effect data are overwritten here, before the attacker
        // lookup. An unknown attacker uid therefore leaves them changed and returns.
        evt.Get(ref hit_chunk)
            .Get(ref hit_data_slow).Get(ref hit_data_quake).Get(ref hit_data_eff)
            .Get(ref target_uid).Get(ref hit_real_consume_uid).Get(ref tar_skenergy)
            .Get(ref list_size);

        m_attacker = null;
        dicCharUID.TryGetValue(target_uid, out m_attacker);
        if(m_attacker == null)
            return;

        // When change_hp is set, the attacker's HP is set from the compressed rate and the sent
        // amount is shown above it.
        if((hit_chunk & hit_chunk_change_hp) != 0) {
            byte hp_rate = 0;
            short hp_change = 0;
            evt.Get(ref hp_rate);
            evt.Get(ref hp_change);
            m_attacker.hp = Watcher.ExtractHPRate(hp_rate) * m_attacker.hpMax;

            m_attacker.RefreshHpUI(false, false, false);
            var pos = m_attacker.transform.localPosition;
            pos.y += m_attacker.height * 0.5f;
            PagePlay.obj.AddDamage(pos, hp_change, m_attacker.friendly,
                                    false, false, false, false);
        }

        var bCheckDmgStat = m_attacker == mainHero;

        // Skill energy is taken from the sender as an absolute byte, not added.
        m_attacker.SetSkillEnergy(tar_skenergy);

        hit_real_slow = Watcher.ExtractRate(hit_data_slow);
        hit_real_quake = Watcher.ExtractRate(hit_data_quake);

        hit_real_col = 0;
        hit_real_str_col = string.Empty;
        if((hit_chunk & hit_chunk_blue) != 0) {
            hit_real_col = 2;
            hit_real_str_col = "blue";
        } else if((hit_chunk & hit_chunk_purple) != 0) {
            hit_real_col = 3;
            hit_real_str_col = "purple";
        } else if((hit_chunk & hit_chunk_green) != 0) {
            hit_real_col = 1;
            hit_real_str_col = "green";
        }

        // Each record carries its own unit uid and effects, and Painer.Process applies it.
        for(var i = (byte)0; i < list_size; i++) {
            var painer = new Painer();
            evt.Get(ref painer.uidNetChar)
                .Get(ref painer.energy)
                .Get(ref painer.option)
                .Get(ref painer.dmg)
                .Get(ref painer.hp_rate)
                .Get(ref painer.jump)
                .Get(ref painer.unit_pos[0]).Get(ref painer.unit_pos[1]).Get(ref painer.unit_pos[2])
                .Get(ref painer.hit_pos[0]).Get(ref painer.hit_pos[1]).Get(ref painer.hit_pos[2])
                .Get(ref painer.hit_dir[0]).Get(ref painer.hit_dir[1]).Get(ref painer.hit_dir[2])
                .Get(ref painer.hit_push);
            painer.Process();
        }

        PlayHitSound();

        if((hit_chunk & hit_chunk_no_delay) == 0 && hit_rack)
            AddTimerEventDelay(0f, 0.03f, 0.05f, 0.05f);

        if(PagePlayAtk.obj && mainHero == m_attacker && (hit_chunk & hit_chunk_no_combo) == 0)
            PagePlayAtk.obj.AddCombo();

        // The def bit chooses the longer delay, matching the host's branch.
        if((hit_chunk & hit_chunk_def) != 0) {
            AddTimerEventDelay(0f, 0.03f, 0.05f, 0.2f);
        } else {
            if(hit_real_quake > 0f) {
                if(bCheckDmgStat || isMyPain) {
                    cam.StartQuake(hit_real_quake);
                }
            }
        }

        // The PVP combo counts when the main hero was hit by another unit while not in def_mode.
        if(AchieveTag.obj != null) {
            if(isMyPain && bCheckDmgStat == false && mainHero.def_mode == false && AchieveTag.obj.GetAchieveContainType((short)JDict.AchieveType.ePvpMaxCombo))
                AchieveTag.obj.SetCurrentTypeValue((short)JDict.AchieveType.ePvpMaxCombo, false, true);
        }

        m_attacker.recent_hit_ani_uid = m_attacker.ani_uid;
    }

    /// <summary>
    /// Plays one impact sound chosen in the order fire, ice, body, then sword. The no_sound bit
    /// mutes everything, including the armor sound.
    /// </summary>
    public void PlayHitSound() {
        if((hit_chunk & hit_chunk_no_sound) == 0) {
            if((hit_chunk & hit_chunk_fire) != 0)
                ContainerSys.SoundContainer.single.Play("hitfire", 1.35f, false);
            else if((hit_chunk & hit_chunk_ice) != 0)
                ContainerSys.SoundContainer.single.Play("hitice", 1.2f, false);
            else if((hit_chunk & hit_chunk_body) != 0)
                ContainerSys.SoundContainer.single.Play("hitbody", 1.35f, false);
            else
                ContainerSys.SoundContainer.single.Play("hitsword", 1.35f, false);

            // The def bit adds the armor sound on top of the impact sound.
            if((hit_chunk & hit_chunk_def) != 0)
                ContainerSys.SoundContainer.single.Play("armordef");
        }
    }
}
