/*
 * Plain data classes describing a game map. Map holds the tile size, a size array, a name, surface
 * picture names and a dictionary from string keys to per-block data. Each block carries optional
 * sections for an obstacle, a base, a tower, a prop, a spawn point and a portal, with numeric
 * stats and team values kept as doubles.
 */
using System.Collections.Generic;

public class MapData
{
    public Map Map;
}

public class Map
{
	public int tileSize;
	
	public int[] mapsize;

    public string mapName;

    public Dictionary<string, MapBlockData> mapdata;

    public string[] SurfacePics;
}

public class MapBlockData
{
    /// <summary>
    /// A block can hold any combination of these sections, and any section left unassigned stays
    /// null, so readers should check each one before use.
    /// </summary>
    public Obstacle obstacle;
    public Base baseData;
    public Tower tower;
    public Prop prop;
    public Spawn spawn;
    public Portal portal;
    
    public class Tower
    {
        public double towerTeam;
        public double health;
        public double attackNum;
        public double attackAround;
        public double attackTime;
        public string modelName;
        public double hatRange;
        public double priorityClass;
        public double dieCrystal;
    }

    public class Portal
    {
        public double team;
    }

    public class Prop
    {
        public string propName;
        public double parm1;
        public double parm2;        
    }

    
    public class Spawn
    {
        public double team;
    }
    
    public class Obstacle
    {
        public int type;
    }

    public class Base
    {
        public double health;

        /// <summary>
        /// 兵营归属
        /// </summary>
        public double baseTeam;
    }
   
}
