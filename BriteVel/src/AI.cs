/*
 * Serializable data record for one AI opponent: ids, name, hit points, rank, difficulty,
 * behaviour, skills and a deck dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AI
{
    public int aiID;
    public string aiName;
    public string avID;
    public int hp;

    public int aiRank;


    public AiDifficulty aiDifficulty;
    public AiBehavior aiBehaviour;

    public List<SkillType> aiSkills;
    public Dictionary<string, object> newAIDeck;
}
