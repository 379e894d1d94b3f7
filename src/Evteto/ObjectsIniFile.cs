/*
 * Parses an INI-style object definition file into one Entry per section, plus four flat pools
 * shared by all entries: animations, animation frames, splines and spline frames. ProcessLine
 * overrides the base IniFile hook and handles each line. A "[...]" header starts a new Entry, and
 * each key line either fills a field of the current entry or appends records through
 * AnimCreate/AnimComplete or SplineCreate/SplineComplete. An entry finds its animations and
 * splines by start index and count, and each Anim or Spline finds its frames the same way, so
 * every run must be appended contiguously. Parsed options are packed into ObjectFlags bit masks,
 * and image folders are collected into a bounded table exposed through GetFolder.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Sce.PlayStation.Core;

namespace Evteto
{
    namespace GameFiles
    {
        public class ObjectsIniFile : IniFile
        {
            /// <summary>
            /// The same bit layout is used by entry, anim and spline flag words. The low three bits
            /// (ANIM_TYPE_BITS) hold an animation type value from 0 to 4, and each value from
            /// ANIM_TYPE_SET up to FLAG_ENABLE is a single bit or a union of bits. The
            /// SPLINE_FOLLOW_ and SPLINE_FLIP_ values are small ordinals stored in
            /// Spline.m_followType and m_flipType, not OR'd into m_flags.
            /// </summary>
            public enum ObjectFlags
            {
                ANIM_TYPE_BITS = 0x00000007,
                    ANIM_TYPE_IMAGES = 0x00000000,
                    ANIM_TYPE_POSITION = 0x00000001,
                    ANIM_TYPE_ROTATION = 0x00000002,
                    ANIM_TYPE_SCALE = 0x00000003,
                    ANIM_TYPE_TRIGGER = 0x00000004,

                    ANIM_TYPE_SET = 0x00000008,
                    ANIM_TRIGGER_CONSTANT = 0x00000010,
                    ANIM_TRIGGER_COLLIDE = 0x00000020,
                    ANIM_TRIGGER_MANUAL = 0x00000040,
                    ANIM_TRIGGER_BROADCAST = 0x00000080,
                    ANIM_LOOP_HOLD = 0x00000100,
                    ANIM_LOOP_LOOP = 0x00000200,
                    ANIM_LOOP_PINGPONG = 0x00000400,
                    ANIM_LERP_LINEAR = 0x00000800,
                    ANIM_LERP_SINE = 0x00001000,
                    ANIM_LERP_SMOOTH_IN_ODD = 0x00002000,
                    ANIM_LERP_SMOOTH_IN_EVEN = 0x00004000,
                    ANIM_LERP_SMOOTH_OUT_ODD = 0x00008000,
                    ANIM_LERP_SMOOTH_OUT_EVEN = 0x00010000,
                    /// <summary>
                    /// Covers all six interpolation bits, 0x800 through 0x10000; the two masks
                    /// below are IN_ODD|OUT_ODD (0x2000|0x8000) and IN_EVEN|OUT_EVEN
                    /// (0x4000|0x10000).
                    /// </summary>
                    ANIM_LERP_FLAGS = 0x0001F800,
                    ANIM_LERP_SMOOTH_ODD = 0x0000A000,
                    ANIM_LERP_SMOOTH_EVEN = 0x00014000,
                    ANIM_SPLINE_DISTANCE_PERCENT = 0x00020000,
                    ANIM_SPLINE_DISTANCE_POINTS = 0x00040000,
                    ANIM_INHERIT_ANGLE = 0x00080000,
                    ANIM_TARGET_ME = 0x00100000,
                    ANIM_TARGET_PARENT = 0x00200000,
                    ANIM_TARGET_CHILDREN = 0x00400000,
                    ANIM_TARGET_HIERARCHY = 0x00800000,
                    ANIM_TARGET_SIBLINGS = 0x01000000,
                    ANIM_PROPOGATE = 0x02000000,
                    ANIM_PHYSICS = 0x04000000,
                    COLLIDE_FALLING = 0x08000000,
                    COLLIDE_SHOOTING_UP = 0x10000000,

                    /// <summary>
                    /// Equal to zero, as is ANIM_TYPE_IMAGES, so an OR with it sets nothing.
                    /// </summary>
                    COLLIDE_NEVER = 0x00000000,
                    /// <summary>
                    /// FALLING | SHOOTING_UP; the "collide" key clears exactly these two bits
                    /// before it applies a new value.
                    /// </summary>
                    COLLIDE_ALWAYS = 0x18000000,

                    PARTICLE_SPAWN_AT_COL = 0x20000000,

                    FLAG_IGNORE_FOG = 0x40000000,
                    /// <summary>
                    /// 0x80000000 does not fit in int, so unchecked is needed here, and the parser
                    /// casts it back to uint with unchecked casts.
                    /// </summary>
                    FLAG_ENABLE = unchecked((int)0x80000000),

                SPLINE_FOLLOW_NONE = 0,
                SPLINE_FOLLOW_XFACE = 1,
                SPLINE_FOLLOW_YFACE = 2,
                SPLINE_FOLLOW_XAXIS = 3,
                SPLINE_FOLLOW_YAXIS = 4,

                SPLINE_FLIP_NONE = 0,
                SPLINE_FLIP_ROTATE = 1,
                SPLINE_FLIP_FLIP = 2,
            }

            /// <summary>
            /// The values are grouped into half-open ranges for Entry.IsObject and IsCollider.
            /// OBJ_LAST shares 14 with COL_FIRST and COLLISION_BOX, and COL_LAST shares 17 with
            /// EFFECT_DEF. A box is therefore a collider and not an object, and an effect is
            /// neither.
            /// </summary>
            public enum Type
            {
                TYPE_UNKNOWN = 0,

                OBJ_FIRST = 1,

                OBJ_BRANCH = 1,
                OBJ_VINE = 2,
                OBJ_PICKUP = 3,
                OBJ_POD = 4,
                OBJ_REBOUND = 5,
                OBJ_PLUNGER = 6,
                OBJ_SPIKE = 7,
                OBJ_FLOWER = 8,
                OBJ_GENERIC = 9,
                OBJ_CRITTER = 10,
                OBJ_CAMERA = 11,
                OBJ_CHIMP = 12,
                OBJ_SIGNPOST = 13,

                OBJ_LAST = 14,

                COL_FIRST = 14,

                COLLISION_BOX = 14,
                COLLISION_CAPSULE = 15,
                COLLISION_SPHERE = 16,

                COL_LAST = 17,

                EFFECT_DEF = 17
            }

            /// <summary>
            /// GetSubType returns 0 for names it does not recognise.
            /// </summary>
            public enum SubType
            {
                SUBTYPE_UNKNOWN = 0,

                BANANA = 1,
                BANANA_SMALL = 2,
                BERRY = 3,
                GEM = 4,
                POD = 5,
                CLOCK = 6,
                POISON = 7,
                MEDAL = 8
            }

            /// <summary>
            /// Both tables are keyed by lower-case names. Each instance's Construct replaces them
            /// with freshly built dictionaries, so all instances use the tables built last. The
            /// static GetType and GetSubType read them.
            /// </summary>
            static Dictionary<string, Type> s_typeLookup;
            static Dictionary<string, SubType> s_subTypeLookup;

            /// <summary>
            /// Holds the folder and the name that GetImageFolder and GetImageName split out of an
            /// image path. Clone copies both string references, and since strings are immutable the
            /// copies act independently.
            /// </summary>
            public class FrameImage
            {
                public string m_textureFolder;
                public string m_textureName;

                public FrameImage Clone()
                {
                    FrameImage aClone = new FrameImage();
                    aClone.m_textureFolder = m_textureFolder;
                    aClone.m_textureName = m_textureName;
                    return aClone;
                }
            };

            /// <summary>
            /// Components of one position, rotation or scale frame, with any sign change already
            /// applied at parse time.
            /// </summary>
            public class FrameVec
            {
                public float m_x, m_y, m_z;
                public FrameVec Clone()
                {
                    FrameVec aClone = new FrameVec();
                    aClone.m_x = m_x;
                    aClone.m_y = m_y;
                    aClone.m_z = m_z;
                    return aClone;
                }
            };

            /// <summary>
            /// Message, target bit mask from GetAnimTriggerHierarchy, and value of one animtrigger
            /// frame; message and value are null for a wait frame.
            /// </summary>
            public class FrameTrigger
            {
                public string m_message;
                public uint m_target;
                public string m_value;
                public FrameTrigger Clone()
                {
                    FrameTrigger aClone = new FrameTrigger();
                    aClone.m_message = m_message;
                    aClone.m_target = m_target;
                    aClone.m_value = m_value;
                    return aClone;
                }
            };
            
            /// <summary>
            /// One frame of any animation kind. The parser fills only the part that matches the
            /// anim type: m_image for images, m_vec for position, rotation and scale, and m_trigger
            /// for triggers. It also sets m_frameCountF in every case.
            /// </summary>
            public class AnimFrame
            {
                public FrameImage m_image = new FrameImage();
                public FrameVec m_vec = new FrameVec();
                public FrameTrigger m_trigger = new FrameTrigger();
                public float m_frameCountF;
                /// <summary>
                /// Deep-copies all three parts, so the mirrored frames that AnimComplete appends
                /// for ping-pong anims can change without touching the originals.
                /// </summary>
                public AnimFrame Clone()
                {
                    AnimFrame aClone = new AnimFrame();
                    aClone.m_frameCountF = m_frameCountF;
                    aClone.m_image = m_image.Clone();
                    aClone.m_vec = m_vec.Clone();
                    aClone.m_trigger = m_trigger.Clone();
                    return aClone;
                }
            };

            /// <summary>
            /// Header for one animation. m_frameIndex and m_frameCount select a contiguous run in
            /// m_animFrameMem. m_flags combines the type value, ANIM_TYPE_SET, and the trigger,
            /// loop and lerp bits, plus ANIM_INHERIT_ANGLE where the line asks for it.
            /// </summary>
            public class Anim
            {
                public uint m_flags;
                /// <summary>
                /// Keeps the raw first parameter. That is either a trigger keyword or, for any
                /// other word, the broadcast name, since GetAnimTriggerType maps unknown words to
                /// ANIM_TRIGGER_BROADCAST.
                /// </summary>
                public string m_broadcast;
                public float m_threshold;
                public uint m_manual;
                public float m_inheritForce;
                public float m_defaultRotation;
                public int m_frameIndex;
                public int m_frameCount;
            };
            
            /// <summary>
            /// One spline key: a distance value as read from the file and an integer frame count.
            /// </summary>
            public class SplineFrame
            {
                public float m_distancePercent;
                public int m_frameCount;
            };
            
            /// <summary>
            /// Laid out like Anim, but its frames are a contiguous run of m_splineFrameMem.
            /// SplineComplete sets m_flipFrame to the index, relative to m_frameIndex, of the last
            /// frame read from the file, before any ping-pong mirror frames are added.
            /// </summary>
            public class Spline
            {
                public uint m_flags;
                public string m_broadcast;
                public float m_threshold;
                public uint m_followType;
                public uint m_flipType;
                /// <summary>
                /// Relative index of the last frame read from the file; the ping-pong frames come
                /// after it.
                /// </summary>
                public uint m_flipFrame;
                public int m_flipFrameCount;
                public int m_frameIndex;
                public int m_frameCount;
            };

            /// <summary>
            /// One section of the file. ProcessSection sets the defaults: enabled, colliding both
            /// ways, an empty particle name and a white tint. Every other field keeps its type's
            /// default until a key line sets it.
            /// </summary>
            public class Entry
            {
                public uint m_colourTint;
                
             // OBJECT DEFAULT SETTINGS ---   

                public Type m_type;
                /// <summary>
                /// Set by the "subtype" key, or forced to POD when the type line says "pod".
                /// </summary>
                public SubType m_subType;
                /// <summary>
                /// Entry-level flag word; it receives enable, collide, fog, particle and trigger
                /// bits from several keys.
                /// </summary>
                public uint m_flags;

            // NAME/INCLUDE ------------    

                public string m_name;
                public string m_parent;
                public string m_parentName;

            // ATTRIBUTES --------------    

                public string m_imageFolder;
                public string m_imageName;
                public Sce.PlayStation.Core.Vector3 m_origin;
                public float m_rotation;
                public Sce.PlayStation.Core.Vector3 m_size;
                public string m_sound;
                public float m_reboundMax;
                public float m_reboundScale;
                /// <summary>
                /// Start of this entry's run in m_animMem and the run's length, both written by
                /// AnimCreate. They are stored as ushort, so a pool position above 65535 wraps when
                /// cast.
                /// </summary>
                public ushort m_animIndex;
                public ushort m_animCount;
                public uint m_animParent;
                /// <summary>
                /// Same scheme for m_splineMem, written by SplineCreate.
                /// </summary>
                public ushort m_splineIndex;
                public ushort m_splineCount;
                public string m_particleName;
                public float m_particleForce;
                public float m_particleThreshold;
                public string m_particleBroadcast;

            /// <summary>
            /// For example, a signpost (13) is an object, but a collision box (14) is not, because
            /// OBJ_LAST is excluded.
            /// </summary>
            public bool IsObject() { return (m_type >= Type.OBJ_FIRST && m_type < Type.OBJ_LAST); }
            public bool IsCollider() { return (m_type >= Type.COL_FIRST && m_type < Type.COL_LAST); }
            public bool IsEffect() { return (m_type == Type.EFFECT_DEF); }
            };

            /// <summary>
            /// Each constructor hands its source to the base class and then calls Construct.
            /// Construct sizes m_entries from the base class's section count and builds the lookup
            /// tables, which ProcessLine needs before it can store anything.
            /// </summary>
            public ObjectsIniFile(string aFilename) : base(aFilename) { Construct(); }
            public ObjectsIniFile(System.Text.StringBuilder fileContents) : base(fileContents) { Construct(); }

            public System.Collections.Generic.Dictionary<string, string> m_stringMem;
            
            /// <summary>
            /// Index of the entry for the section being read. It starts at -1 so the first header
            /// moves it to 0, and every key line writes into that entry.
            /// </summary>
            int m_entryIndex;
            int m_numEntries;
            /// <summary>
            /// One slot per section counted by GetSectionCount, filled in header order.
            /// </summary>
            Entry[] m_entries;
            
            /// <summary>
            /// Flat pools shared by all entries. Every Add to a pool is paired with an increment of
            /// the matching index field, so m_animIndex and m_animFrameIndex equal the list counts.
            /// GetNumAnims and GetNumAnimFrames return these index fields.
            /// </summary>
            public System.Collections.Generic.List<Anim> m_animMem;
            public System.Collections.Generic.List<AnimFrame> m_animFrameMem;
            int m_animIndex;
            int m_animFrameIndex;

            /// <summary>
            /// Spline pools, kept in step with m_splineIndex and m_splineFrameIndex the same way as
            /// the anim pools.
            /// </summary>
            public System.Collections.Generic.List<Spline> m_splineMem;
            public System.Collections.Generic.List<SplineFrame> m_splineFrameMem;
            int m_splineIndex;
            int m_splineFrameIndex;

            /// <summary>
            /// Wraps an angle into [0, 360) by adding or subtracting 360 until it fits. For
            /// example, -90 becomes 270, and 725 becomes 365 and then 5. The number of loop passes
            /// grows with the size of the input.
            /// </summary>
            float GetRotation(float aValue)
            {
                for(; aValue < 0.0f; aValue += 360.0f) {}
                for(; aValue >= 360.0f; aValue -= 360.0f) {}
                return aValue;
            }
            
            void Construct()
            {
                // The section count comes from the base class; it fixes how many headers m_entries
                // can hold.
                m_numEntries = GetSectionCount();
                m_entries = new Entry[m_numEntries];
                m_entryIndex = -1;
                m_stringMem = new System.Collections.Generic.Dictionary<string, string>();

                m_animMem = new System.Collections.Generic.List<Anim>();
                m_animFrameMem = new System.Collections.Generic.List<AnimFrame>();
                m_animIndex = 0;
                m_animFrameIndex = 0;

                m_splineMem = new System.Collections.Generic.List<Spline>();
                m_splineFrameMem = new System.Collections.Generic.List<SplineFrame>();
                m_splineIndex = 0;
                m_splineFrameIndex = 0;

                // The folder table starts empty for each instance, so GetFolder indexes are per
                // file.
                m_folderCount = 0;

                // The dictionaries are replaced rather than cleared, so these Add calls never meet
                // keys left over from an earlier instance. "pod" appears in both tables: as a type
                // ProcessLine remaps it to a spike, and as a subtype it maps to SubType.POD.
                s_typeLookup = new Dictionary<string, Type>();

                s_typeLookup.Add("branch", Type.OBJ_BRANCH);
                s_typeLookup.Add("vine", Type.OBJ_VINE);
                s_typeLookup.Add("pickup", Type.OBJ_PICKUP);
                s_typeLookup.Add("pod", Type.OBJ_POD);
                s_typeLookup.Add("rebound", Type.OBJ_REBOUND);
                s_typeLookup.Add("plunger", Type.OBJ_PLUNGER);
                s_typeLookup.Add("spike", Type.OBJ_SPIKE);
                s_typeLookup.Add("flower", Type.OBJ_FLOWER);
                s_typeLookup.Add("object", Type.OBJ_GENERIC);
                s_typeLookup.Add("critter", Type.OBJ_CRITTER);
                s_typeLookup.Add("camera", Type.OBJ_CAMERA);
                s_typeLookup.Add("chimp", Type.OBJ_CHIMP);
                s_typeLookup.Add("signpost", Type.OBJ_SIGNPOST);
                
                s_typeLookup.Add("colbox", Type.COLLISION_BOX);
                s_typeLookup.Add("colcapsule", Type.COLLISION_CAPSULE);
                s_typeLookup.Add("colsphere", Type.COLLISION_SPHERE);

                s_typeLookup.Add("effect", Type.EFFECT_DEF);

                s_subTypeLookup = new Dictionary<string, SubType>();

               s_subTypeLookup.Add("banana", SubType.BANANA);
               s_subTypeLookup.Add("banana_small", SubType.BANANA_SMALL);
               s_subTypeLookup.Add("berry", SubType.BERRY);
               s_subTypeLookup.Add("gem", SubType.GEM);
               s_subTypeLookup.Add("pod", SubType.POD);
               s_subTypeLookup.Add("clock", SubType.CLOCK);
               s_subTypeLookup.Add("poison", SubType.POISON);
               s_subTypeLookup.Add("medal", SubType.MEDAL);
            }

            public void SetFromString(string fileContents)
            {
                // Only stores the text in the base class field; entries, anims and folders that
                // are already built stay as they are.
                m_fileString = fileContents;
            }
            public int GetNumEntries() { return m_numEntries; }
            public Entry GetEntry(int anIndex) { return m_entries[anIndex]; }
            
            public int GetNumAnims() { return m_animIndex; }
            /// <summary>
            /// The index is into the flat pool. An entry's anims are GetAnim(m_animIndex) through
            /// m_animIndex + m_animCount - 1, and each anim's frames are found through GetAnimFrame
            /// in the same way.
            /// </summary>
            public Anim GetAnim(int anIndex) { Anim anAnim = m_animMem[anIndex]; return anAnim; }

            public int GetNumAnimFrames() { return m_animFrameIndex; }
            public AnimFrame GetAnimFrame(int anIndex) { AnimFrame anFrame = m_animFrameMem[anIndex]; return anFrame; }

            public int GetNumSplines() { return m_splineIndex; }
            /// <summary>
            /// The splines of an entry span m_splineIndex to m_splineIndex + m_splineCount - 1 in
            /// this pool.
            /// </summary>
            public Spline GetSpline(int anIndex) { Spline anAnim = m_splineMem[anIndex]; return anAnim; }

            public int GetNumSplineFrames() { return m_splineFrameIndex; }
            public SplineFrame GetSplineFrame(int anIndex) { SplineFrame anFrame = m_splineFrameMem[anIndex]; return anFrame; }
            
            /// <summary>
            /// Number of distinct image folders registered by GetImageFolder, at most MAX_FOLDERS.
            /// GetFolder accepts 0 to this count minus one.
            /// </summary>
            public int GetNumFolders() { return m_folderCount; }
            public string GetFolder(int anIndex) { return m_folderString[anIndex]; }

            /// <summary>
            /// Finds, by linear search, the first entry whose m_name equals this entry's
            /// m_parentName and whose IsObject result matches this entry's. An object therefore
            /// only finds an object parent, and a collider or effect only finds a non-object. The
            /// name comparison is ordinal and case-sensitive, and with duplicate names the earliest
            /// section wins. If nothing matches, the result is a new default Entry rather than
            /// null: its m_name is null and its type is TYPE_UNKNOWN.
            /// </summary>
            public Entry FindParent(Entry anEntry)
            {
                bool isObject = anEntry.IsObject();
                string aSearch = anEntry.m_parentName;
                for (int i = 0; i < m_numEntries; i++)
                {
                    if (m_entries[i].IsObject() != isObject) { continue; }
                    if (m_entries[i].m_name != aSearch) { continue; }
                    return m_entries[i];
                }
                return new Entry();
            }
            
            public string GetString(string anOffset)
            {
                // Returns its argument unchanged.
                return anOffset;
            }

            // LOADING

            protected void ProcessSection(string aLine)
            {
                // Runs for each "[...]" header. It moves to the next slot of m_entries and creates
                // a fresh Entry there, so section order in the file becomes entry order.
                m_entryIndex++;
                // A header normally contains no '=', so splitString[0] is the whole header line.
                string[] splitString = Regex.Split(aLine, "\\s*=\\s");
                m_entries[m_entryIndex] = new Entry();
                m_entries[m_entryIndex].m_name = splitString[0];
                if(m_entries[m_entryIndex].m_name.StartsWith("["))
                {
                    // Drops the first and last characters, so "[oak_branch]" gives "oak_branch";
                    // this assumes the closing bracket is the final character.
                    m_entries[m_entryIndex].m_name = m_entries[m_entryIndex].m_name.Substring(1, splitString[0].Length-2);
                }
                // FLAG_ENABLE | COLLIDE_ALWAYS is 0x98000000; later "enable" and "collide" lines
                // edit these bits in place.
                m_entries[m_entryIndex].m_flags = unchecked((uint)(ObjectFlags.FLAG_ENABLE | ObjectFlags.COLLIDE_ALWAYS));
                m_entries[m_entryIndex].m_particleName = "";
                m_entries[m_entryIndex].m_colourTint = Utils.MAKE_RGBA(255,255,255,255);
            }

            /// <summary>
            /// Two parallel folder tables that GetImageFolder fills with the same value. They are
            /// sized from MAX_FOLDERS when each instance is created; as a static field, MAX_FOLDERS
            /// is initialised before instance field initialisers run.
            /// </summary>
            private string[] m_folderHash = new string[MAX_FOLDERS];
            private string[] m_folderString = new string[MAX_FOLDERS];
            private int m_folderCount;
            public static int MAX_FOLDERS = 16;
            
            /// <summary>
            /// Key lines are split at '=' into key and value, and the value is split again at
            /// commas into aParam. The key is matched case-insensitively, and any unknown key is
            /// ignored.
            /// </summary>
            protected override void ProcessLine(string aLine)
            {
                if (aLine.StartsWith("["))      // new section
                {
                    ProcessSection(aLine);
                    return;
                }

                // all other lines
                string[] splitString = Regex.Split(aLine, "\\s*=\\s*");
                // A key line must contain '=' and must follow a section header, because
                // splitString[1] and m_entries[m_entryIndex] are read before the key is examined.
                // Without both, an index exception is thrown.
                Entry entry = m_entries[m_entryIndex];
                // Whitespace around commas is dropped. Each case reads fixed positions, so a line
                // with too few parameters throws. Convert.ToSingle parses with the current
                // culture.
                string[] aParam = Regex.Split(splitString[1], "\\s*,\\s*");
                switch (splitString[0].ToLower())
                {

                    case "parent":
                        // FindParent compares m_parentName against section names.
                        entry.m_parent = Convert.ToString(splitString[1]);
                        entry.m_parentName = Convert.ToString(splitString[1]);
                        break;

                    case "origin":
                        entry.m_origin.X = Convert.ToSingle(aParam[0]);
                        entry.m_origin.Y = Convert.ToSingle(aParam[1]);
                        entry.m_origin.Z = Convert.ToSingle(aParam[2]);
                        break;

                    // Only the Y angle reaches m_rotation, after cases where X or Z is ±180 are
                    // folded into an equivalent Y. For example, (-180,0,0) gives 180, (0,0,180)
                    // gives 0, (0,30,180) gives 180-30 = 150, (0,30,-180) gives -(30-180) = 150,
                    // and (0,30,0) stays 30. GetRotation then wraps the result into [0, 360).
                    case "rotation":
                        float x = Convert.ToSingle(aParam[0]);
                        float z = Convert.ToSingle(aParam[2]);
                        float y = Convert.ToSingle(aParam[1]);
                        
                        // determine entry.m_rotation from forward
                        if (x == -180.0f && y == 0.0f && z == 0.0f)
                        {
                            y = 180.0f - y;
                        }
                        else if (x == 0.0f && y == 0.0f && z == 180.0f)
                        {
                            y = 0.0f;
                        }
                        else
                        if (y != 0.0f)
                        {
                            if (z == 180.0f)
                            {
                                y = 180.0f - y;
                            }
                            else if (z == -180.0f)
                            {
                                y = -(y - 180.0f);
                            }
                        }
                        entry.m_rotation = GetRotation(y);
                        break;

                    case "type":
                        // The type must come before any "image" or "animimage" line in the
                        // section, because GetImageFolder and GetImageName read the current
                        // entry's m_type. An unknown name gives TYPE_UNKNOWN.
                        entry.m_type = GetType(splitString[1]);
                        if(entry.m_type == Type.OBJ_POD)
                        {
                            // HACK 
                            entry.m_type = Type.OBJ_SPIKE;
                            // A "type = pod" entry becomes a spike with SubType.POD. A later
                            // "subtype" line replaces the subtype but not the type.
                            entry.m_subType = SubType.POD;
                        }
                        break;

                    case "collide":
                        // Starting from the default 0x18000000, "collide = falling" leaves only
                        // COLLIDE_FALLING set. "never" and any unrecognised word both leave
                        // neither bit set.
                        entry.m_flags &= ~(uint)(ObjectFlags.COLLIDE_FALLING | ObjectFlags.COLLIDE_SHOOTING_UP);
                        entry.m_flags |= GetCollideFlags(splitString[1]);
                        break;

                    case "image":
                        // Only the first parameter is used. Critter and chimp entries get a fixed
                        // folder whatever the path says.
                        entry.m_imageFolder = GetImageFolder(aParam[0]);
                        entry.m_imageName = GetImageName(aParam[0]);
                        break;

                    case "size":
                        entry.m_size.X = Convert.ToSingle(aParam[0]);
                        entry.m_size.Y = Convert.ToSingle(aParam[1]);
                        entry.m_size.Z = Convert.ToSingle(aParam[2]);
                        break;

                    case "enable":
                        // Any value other than "true" (case-insensitive) leaves the entry
                        // disabled.
                        entry.m_flags &= ~unchecked((uint)(ObjectFlags.FLAG_ENABLE));
                        if (splitString[1].ToLower() == "true")
                        {
                            entry.m_flags |= unchecked((uint)(ObjectFlags.FLAG_ENABLE));
                        }
                        break;

                    case "animimage":  // Type triggerType, string images, string frameCounts = wew...
                    {
                        // Layout: trigger or broadcast name, threshold, loop mode, then
                        // image/count pairs from index 3. The line needs at least five parameters,
                        // or exactly four when the trigger is not "constant"; otherwise it is
                        // ignored. For example, "collide, 0, loop, fx\a.tga, 2, fx\b.tga" gives
                        // two frames: a with count 2, and b with count 1 because no count follows
                        // it.
                        uint aFlags = GetAnimTriggerType(aParam[0]);
                        if (aParam.Length >= 5 ||
                            (aParam.Length == 4 && aFlags != (uint)ObjectFlags.ANIM_TRIGGER_CONSTANT))
                        {
                            // AnimCreate must come before any frame is added, because it records
                            // the current m_animFrameIndex as the anim's first frame.
                            Anim anAnim = AnimCreate((uint)ObjectFlags.ANIM_TYPE_IMAGES);
                            anAnim.m_flags |= aFlags | GetAnimLoopType(aParam[2]);
                            anAnim.m_broadcast = aParam[0];
                            anAnim.m_threshold = Convert.ToSingle(aParam[1]);
                            int aLength = aParam.Length;
                            for (int i = 3; i < aLength; i += 2)
                            {
                                AnimFrame aFrame = new AnimFrame();
                                m_animFrameMem.Add(aFrame);
                                m_animFrameIndex++;
                                anAnim.m_frameCount++;
                                aFrame.m_image.m_textureFolder = GetImageFolder(aParam[i]);
                                aFrame.m_image.m_textureName = GetImageName(aParam[i]);
                                aFrame.m_frameCountF = (i + 1 < aLength) ? Convert.ToSingle(aParam[i + 1]) : (float)1;
                            }
                            // Must run after the last frame is appended, because ping-pong
                            // mirroring copies the frames already in the run.
                            AnimComplete(anAnim);
                        }
                        break;
                    }

                    case "animposition":
                    {
                        Anim anAnim = AnimCreate((uint)ObjectFlags.ANIM_TYPE_POSITION);
                        // Layout: trigger, threshold, inherit force, inherit-angle "true", loop,
                        // lerp, then groups of four (x, y, z, count) from index 6; a trailing
                        // partial group throws. Y is negated, so a file value of 10 is stored as
                        // -10.
                        anAnim.m_flags |= GetAnimTriggerType(aParam[0]) | GetAnimLoopType(aParam[4]) | GetAnimLerpType(aParam[5]);
                        anAnim.m_broadcast = aParam[0];
                        anAnim.m_threshold = Convert.ToSingle(aParam[1]);
                        anAnim.m_inheritForce = Convert.ToSingle(aParam[2]);
                        if (aParam[3].ToLower() == "true") { anAnim.m_flags |= (uint)(ObjectFlags.ANIM_INHERIT_ANGLE); } 
                        for (int i = 6; i < aParam.Length; i += 4)
                        {
                            AnimFrame aFrame = new AnimFrame();
                            m_animFrameMem.Add(aFrame);
                            m_animFrameIndex++;
                            anAnim.m_frameCount++;
                            aFrame.m_vec.m_x = Convert.ToSingle(aParam[i]);
                            aFrame.m_vec.m_y = -Convert.ToSingle(aParam[i + 1]);
                            aFrame.m_vec.m_z = Convert.ToSingle(aParam[i + 2]);
                            aFrame.m_frameCountF = Convert.ToSingle(aParam[i + 3]);
                        }
                        AnimComplete(anAnim);
                        break;
                    }

                    case "animrotation":
                    {
                        Anim anAnim = AnimCreate((uint)ObjectFlags.ANIM_TYPE_ROTATION);
                        // A default rotation sits at index 4, which pushes loop to 5, lerp to 6
                        // and the first frame to 7. Here Z is negated instead of Y.
                        anAnim.m_flags |= GetAnimTriggerType(aParam[0]) | GetAnimLoopType(aParam[5]) | GetAnimLerpType(aParam[6]);
                        anAnim.m_broadcast = aParam[0];
                        anAnim.m_threshold = Convert.ToSingle(aParam[1]);
                        anAnim.m_inheritForce = Convert.ToSingle(aParam[2]);
                        if (aParam[3].ToLower() == "true") { anAnim.m_flags |= (uint)(ObjectFlags.ANIM_INHERIT_ANGLE); }
                        anAnim.m_defaultRotation = Convert.ToSingle(aParam[4]);
                        for (int i = 7; i < aParam.Length; i += 4)
                        {
                            AnimFrame aFrame = new AnimFrame();
                            m_animFrameMem.Add(aFrame);
                            m_animFrameIndex++;
                            anAnim.m_frameCount++;
                            aFrame.m_vec.m_x = Convert.ToSingle(aParam[i]);
                            aFrame.m_vec.m_y = Convert.ToSingle(aParam[i + 1]);
                            aFrame.m_vec.m_z = -Convert.ToSingle(aParam[i + 2]);
                            aFrame.m_frameCountF = Convert.ToSingle(aParam[i + 3]);
                        }
                        AnimComplete(anAnim);
                        break;
                    }

                    case "animscale":
                    {
                        Anim anAnim = AnimCreate((uint)ObjectFlags.ANIM_TYPE_SCALE);
                        // This layout has no inherit-angle flag and no default rotation: loop is
                        // at 3, lerp at 4 and frames start at 5. All three components are stored
                        // as read.
                        anAnim.m_flags |= GetAnimTriggerType(aParam[0]) | GetAnimLoopType(aParam[3]) | GetAnimLerpType(aParam[4]);
                        anAnim.m_broadcast = aParam[0];
                        anAnim.m_threshold = Convert.ToSingle(aParam[1]);
                        anAnim.m_inheritForce = Convert.ToSingle(aParam[2]);
                        for (int i = 5; i < aParam.Length; i += 4)
                        {
                            AnimFrame aFrame = new AnimFrame();
                            m_animFrameMem.Add(aFrame);
                            m_animFrameIndex++;
                            anAnim.m_frameCount++;
                            aFrame.m_vec.m_x = Convert.ToSingle(aParam[i]);
                            aFrame.m_vec.m_y = Convert.ToSingle(aParam[i + 1]);
                            aFrame.m_vec.m_z = Convert.ToSingle(aParam[i + 2]);
                            aFrame.m_frameCountF = Convert.ToSingle(aParam[i + 3]);
                        }
                        AnimComplete(anAnim);
                        break;
                    }

                    case "sound":
                        if (splitString.Length > 1) entry.m_sound = splitString[1];
                        break;
                        
                    case "spawnatcollision":
                        // Only ever sets the bit; nothing in the parser clears it.
                        if (splitString[1].ToLower() == "true") { entry.m_flags |= (uint)(ObjectFlags.PARTICLE_SPAWN_AT_COL); }
                        break;
                        
                    case "anim":
                        // Unlike the anim* keys, this creates no Anim. The trigger bit is OR'd
                        // straight into the entry's flags, and the first two parameters become the
                        // particle broadcast and threshold.
                        entry.m_flags |= (uint)GetAnimTriggerType(aParam[0]);
                        entry.m_particleBroadcast = aParam[0];
                        entry.m_particleThreshold = Convert.ToSingle(aParam[1]);
                        break;
                        
                    case "particles":
                        entry.m_particleName = aParam[0];
                        entry.m_particleForce = Convert.ToSingle(aParam[1]);
                        // The third parameter sets the entry's ANIM_INHERIT_ANGLE bit, the same
                        // bit value that anims use.
                        if (aParam[2].ToLower() == "true") { entry.m_flags |= (uint)(ObjectFlags.ANIM_INHERIT_ANGLE); }
                        break;

                    case "animtrigger": // Type triggerType, string message, string value, uint target, string frameCounts = wew...
                        // Layout: trigger, threshold, loop, then variable-width frames from index
                        // 3. A "0" or "0.0" starts a two-value wait frame (marker, count); any
                        // other word starts a four-value message frame (message, target, value,
                        // count). For example, "manual, 0, hold, 0, 30, focus, children, cam, 1"
                        // gives a wait of 30, then a "focus" frame targeting ANIM_TARGET_CHILDREN
                        // with value "cam" and count 1. Lines with four or fewer parameters are
                        // ignored.
                        if (aParam.Length > 4)
                        {
                            Anim anAnim = AnimCreate((uint)ObjectFlags.ANIM_TYPE_TRIGGER);
                            anAnim.m_flags |= GetAnimTriggerType(aParam[0]) | GetAnimLoopType(aParam[2]);

                            anAnim.m_broadcast = aParam[0];
                            anAnim.m_threshold = Convert.ToSingle(aParam[1]);
                            int aLength = aParam.Length;
                            for (int i = 3; i < aLength; )
                            {
                                AnimFrame aFrame = new AnimFrame();
                                m_animFrameMem.Add(aFrame);
                                m_animFrameIndex++;
                                anAnim.m_frameCount++;
                                string aString = aParam[i];
                                // The test compares literal text, so "0.00" or "00" is taken as a
                                // message name and starts a four-value frame.
                                if (aString == "0.0" || aString == "0")
                                {
                                    aFrame.m_trigger.m_message = null;
                                    aFrame.m_frameCountF = Convert.ToSingle(aParam[i + 1]);
                                    aFrame.m_trigger.m_target = 0;
                                    aFrame.m_trigger.m_value = null;
                                    i += 2;
                                }
                                else
                                {
                                    aFrame.m_trigger.m_message = aString;
                                    aFrame.m_frameCountF = Convert.ToSingle(aParam[i + 3]);
                                    aFrame.m_trigger.m_target = GetAnimTriggerHierarchy(aParam[i + 1]);
                                    if (aString == "focus" || aString == "unfocus" ||
                                        aString == "release" || aString == "countdown")
                                    {
                                       aFrame.m_trigger.m_value = aParam[i + 2];
                                    }
                                    else
                                    {
                                        aFrame.m_trigger.m_value = aParam[i + 2];
                                    }
                                    i += 4;
                                }
                            }

                            // HACK
                            if (anAnim.m_frameCount == 1 && GetAnimFrame(anAnim.m_frameIndex).m_frameCountF == (float)0)
                            {
                                // A trigger anim whose only frame has count 0 gets count 1
                                // instead. anAnim.m_frameIndex addresses that same frame through
                                // either accessor.
                                AnimFrame anFrame = m_animFrameMem[anAnim.m_frameIndex];
                                anFrame.m_frameCountF = (float)1;
                            }
                            AnimComplete(anAnim);
                        }
                        break;

                    case "subtype":
                        entry.m_subType = GetSubType(splitString[1]);
                        break;
                        
                    case "affecthierarchy":
                        if (splitString[1].ToLower() == "true") { entry.m_flags |= (uint)(ObjectFlags.ANIM_PROPOGATE); }
                        break;

                    case "affectphysics":
                        if (splitString[1].ToLower() == "true") { entry.m_flags |= (uint)(ObjectFlags.ANIM_PHYSICS); }
                        break;

                    case "colortint":
                        // The components are parsed as floats and truncated to whole numbers, so
                        // "127.9" becomes 127; alpha is always 255.
                        uint aColor = Utils.MAKE_RGBA((uint)Convert.ToSingle(aParam[0]),
                                                      (uint)Convert.ToSingle(aParam[1]),
                                                      (uint)Convert.ToSingle(aParam[2]),
                                                      255);
                        // Pure black counts as "not set" and keeps the white default, so black
                        // cannot be chosen through this key.
                        if (aColor != Utils.MAKE_RGBA(0, 0, 0, 255))
                        {
                            entry.m_colourTint = aColor;
                        }
                        break;
                        
                    case "animspline": // Type triggerType, string framePercents, uint followType, uint flipType, uint flipFrame, uint frameCounts = wew...
                    {
                        // Layout: trigger, threshold, follow type, flip type, flip frame count,
                        // loop, lerp, an optional distance mode, then (distance, count) pairs.
                        // SplineCreate(0) leaves the type bits at 0 and adds ANIM_TYPE_SET.
                        Spline aSpline = SplineCreate(0);
                        aSpline.m_flags |= GetAnimTriggerType(aParam[0]) | GetAnimLoopType(aParam[5]) | GetAnimLerpType(aParam[6]);
                        aSpline.m_broadcast = aParam[0];
                        aSpline.m_threshold = Convert.ToSingle(aParam[1]);
                        aSpline.m_followType = GetSplineFollowType(aParam[2]);
                        aSpline.m_flipType = GetSplineFlipType(aParam[3]);
                        aSpline.m_flipFrameCount = Convert.ToInt32(aParam[4]);
                        uint aFlag = GetAnimSplineDistance(aParam[7]);
                        aSpline.m_flags |= aFlag;
                        // If aParam[7] is "length" or "vertices", the pairs start at 8; otherwise
                        // aParam[7] is already the first distance and the pairs start at 7. For
                        // example, "vertices, 0, 5, 3, 5" from index 7 gives frames (0,5) and
                        // (3,5), while "0, 5, 100, 10" gives frames (0,5) and (100,10).
                        int aStart = (aFlag == 0) ? 7 : 8;
                        for (int i = aStart; i < aParam.Length; i += 2)
                        {
                            SplineFrame aFrame = new SplineFrame();
                            m_splineFrameMem.Add(aFrame);
                            m_splineFrameIndex++;
                            aSpline.m_frameCount++;
                            aFrame.m_distancePercent = Convert.ToSingle(aParam[i]);
                            aFrame.m_frameCount = Convert.ToInt32(aParam[i + 1]);
                        }
                        // Sets m_flipFrame and handles ping-pong mirroring once every frame of
                        // this line is in the pool.
                        SplineComplete(aSpline);
                        break;
                    }
                    
                    case "rebound":
                        // In the file, scale comes first and max second.
                        entry.m_reboundScale = Convert.ToSingle(aParam[0]);
                        entry.m_reboundMax = Convert.ToSingle(aParam[1]);
                        break;
                        
                    case "fogenable":
                        // Only "false" sets FLAG_IGNORE_FOG. Any other value leaves the bit as it
                        // was, and nothing clears it.
                        if (aParam[0].ToLower() == "false") { entry.m_flags |= (uint)(ObjectFlags.FLAG_IGNORE_FOG); }
                        break;

                    default:
                        break;
                }
            }

            /// <summary>
            /// On the current entry's first anim, records the pool position as its m_animIndex;
            /// every call also bumps m_animCount. Each entry's anims stay contiguous, because they
            /// are only created while m_entryIndex points at that entry, and m_entryIndex only
            /// increases.
            /// </summary>
            Anim AnimCreate(uint aStartFlags)
            {
                if (m_entries[m_entryIndex].m_animCount == 0)
                {
                    m_entries[m_entryIndex].m_animIndex = (ushort)m_animIndex;
                }
                m_entries[m_entryIndex].m_animCount++;

                Anim anAnim = new Anim();
                m_animMem.Add(anAnim);
                m_animIndex++;
                // Threshold, inherit force and frame count start at zero here; callers OR further
                // bits into m_flags afterwards.
                anAnim.m_flags = aStartFlags | (uint)(ObjectFlags.ANIM_TYPE_SET);
                anAnim.m_threshold = (float)0;
                anAnim.m_inheritForce = (float)0;
                anAnim.m_frameIndex = m_animFrameIndex;
                anAnim.m_frameCount = 0;

                return anAnim;
            }

            /// <summary>
            /// For ping-pong anims, sets ANIM_LOOP_LOOP as well and appends clones of the interior
            /// frames in reverse, so the frames run forward and back as a plain loop. For example,
            /// frames A B C D become A B C D C B with count 6; the end frames are not repeated, and
            /// an anim with one or two frames gains nothing. The clones stay contiguous with the
            /// anim's own frames because no other frames are added between AnimCreate and this
            /// call.
            /// </summary>
            void AnimComplete(Anim anAnim)
            {
                if ((anAnim.m_flags & (uint)ObjectFlags.ANIM_LOOP_PINGPONG) != 0x0)
                {
                    anAnim.m_flags |= (uint)ObjectFlags.ANIM_LOOP_LOOP;
                    int aStop = anAnim.m_frameIndex + anAnim.m_frameCount - 2;
                    for (int i = (anAnim.m_frameIndex + 1), iStop = aStop; iStop >= i; iStop--)
                    {
                        AnimFrame aFrame = m_animFrameMem[iStop].Clone();
                        m_animFrameMem.Add(aFrame);
                        m_animFrameIndex++;
                        anAnim.m_frameCount++;
                    }
                }
            }

            /// <summary>
            /// Same bookkeeping as AnimCreate, but for the current entry's splines and the spline
            /// pools.
            /// </summary>
            Spline SplineCreate(uint aStartFlags)
            {
                if (m_entries[m_entryIndex].m_splineCount == 0)
                {
                    m_entries[m_entryIndex].m_splineIndex = (ushort)m_splineIndex;
                }
                m_entries[m_entryIndex].m_splineCount++;

                Spline aSpline = new Spline();
                m_splineMem.Add(aSpline);
                m_splineIndex++;
                aSpline.m_flags = aStartFlags | (uint)(ObjectFlags.ANIM_TYPE_SET);
                aSpline.m_frameIndex = m_splineFrameIndex;
                aSpline.m_frameCount = 0;

                return aSpline;
            }

            /// <summary>
            /// For ping-pong splines, also sets ANIM_LOOP_LOOP and mirrors the frames. With four
            /// frames (d0,c0) to (d3,c3), the last frame's count is replaced by c2, then (d2,c1)
            /// and (d1,c0) are appended. The result is d0 d1 d2 d3 d2 d1 with counts c0 c1 c2 c2 c1
            /// c0, so each leg on the way back reuses the count of the matching leg going forward.
            /// </summary>
            void SplineComplete(Spline aSpline)
            {
                // This runs before mirroring, so it marks the last frame from the file. With zero
                // frames, -1 cast to uint becomes uint.MaxValue.
                aSpline.m_flipFrame = (uint)(aSpline.m_frameCount - 1);
                if ((aSpline.m_flags & (uint)ObjectFlags.ANIM_LOOP_PINGPONG) != 0x0)
                {
                    aSpline.m_flags |= (uint)ObjectFlags.ANIM_LOOP_LOOP;
                    int aStart = aSpline.m_frameIndex;
                    int aStop = aStart + aSpline.m_frameCount - 2;
                    SplineFrame anOrigFirst = m_splineFrameMem[aStop + 1];
                    SplineFrame anOrigLast = m_splineFrameMem[aStop];
                    anOrigFirst.m_frameCount = anOrigLast.m_frameCount;
                    for (int i = aStop; i > aStart; i--)
                    {
                        SplineFrame aFrame = new SplineFrame();
                        m_splineFrameMem.Add(aFrame);
                        aFrame.m_distancePercent = GetSplineFrame(i).m_distancePercent;
                        aFrame.m_frameCount = GetSplineFrame(i - 1).m_frameCount;
                        m_splineFrameIndex++;
                        aSpline.m_frameCount++;
                    }
                }
            }
            
            /// <summary>
            /// The folder is the text before the first backslash, or the whole string when there is
            /// no backslash or the string starts with one, so "trees\oak.tga" gives "trees".
            /// Critter entries always use "critters" and chimp entries "chimp", whatever the
            /// argument. A new folder is registered with an ordinal comparison, up to MAX_FOLDERS
            /// distinct names; past that it is still returned but not registered, so GetFolder
            /// never lists it.
            /// </summary>
            string GetImageFolder(string aString)
            {
                if (m_entries[m_entryIndex].m_type == Type.OBJ_CRITTER)
                {
                    aString = "critters";
                }
                else if (m_entries[m_entryIndex].m_type == Type.OBJ_CHIMP)
                {
                    aString = "chimp";
                }

                string folder;
                if (aString.IndexOf('\\') > 0)
                {
                    folder = aString.Substring(0, aString.IndexOf('\\'));
                }
                else
                {
                    folder = aString;
                }

                // see if the folder is already there
                int i = 0;
                for (i = 0; i < m_folderCount; i++)
                {
                    if (m_folderHash[i] == folder) break;
                }

                if (i == m_folderCount && m_folderCount < MAX_FOLDERS)
                {
                    m_folderHash[m_folderCount] = folder;
                    m_folderString[m_folderCount] = folder;
                    m_folderCount++;
                }
                return folder;
            }
            /// <summary>
            /// Returns the text after the first backslash, or the whole string when there is none
            /// (IndexOf gives -1, and +1 makes 0). Critter entries keep the whole path. A trailing
            /// ".tga" is removed case-sensitively, so "trees\oak.tga" gives "oak" while "oak.TGA"
            /// is unchanged. Chimp names are split like any other, even though their folder is
            /// fixed.
            /// </summary>
            string GetImageName(string aString)
            {
                string aName = "";
                if (m_entries[m_entryIndex].m_type == Type.OBJ_CRITTER)
                {
                    aName = aString;
                }
                else
                {
                    aName = aString.Substring(aString.IndexOf('\\') + 1);
                }
                if (aName.EndsWith(".tga"))
                {
                    aName = aName.Substring(0, aName.Length-4);
                }
                return aName;
            }
            
            /// <summary>
            /// The argument is lower-cased, so "Branch" and "BRANCH" both match. An unknown name
            /// returns 0, TYPE_UNKNOWN, which fails IsObject, IsCollider and IsEffect.
            /// </summary>
            static Type GetType(string aString)
            {
                if (s_typeLookup.ContainsKey(aString.ToLower()))
                {
                    return s_typeLookup[aString.ToLower()];
                }
                return 0;
            }

            /// <summary>
            /// Matched case-insensitively; an unknown name returns SUBTYPE_UNKNOWN.
            /// </summary>
            static SubType GetSubType(string aString)
            {
                if (s_subTypeLookup.ContainsKey(aString.ToLower()))
                {
                    return s_subTypeLookup[aString.ToLower()];
                }
                return 0;
            }

            /// <summary>
            /// Returns the bits for the "collide" key; "never" and any unrecognised word both
            /// return 0.
            /// </summary>
            static uint GetCollideFlags(string aString)
            {
                string aLowerString = aString.ToLower();
                if (aLowerString == "always")
                {
                    return (uint)(ObjectFlags.COLLIDE_FALLING | ObjectFlags.COLLIDE_SHOOTING_UP);
                }
                if (aLowerString == "falling")
                {
                    return (uint)(ObjectFlags.COLLIDE_FALLING);
                }
                if (aLowerString == "never")
                {
                    return (uint)(ObjectFlags.COLLIDE_NEVER);
                }
                return 0;
            }

            /// <summary>
            /// Three keywords map to their trigger bits. Anything else, including an empty string,
            /// maps to ANIM_TRIGGER_BROADCAST, which is why the first parameter doubles as the
            /// broadcast name.
            /// </summary>
            static uint GetAnimTriggerType(string aString)
            {
                string aLowerString = aString.ToLower();
                if (aLowerString == "collide")
                {
                    return (uint)ObjectFlags.ANIM_TRIGGER_COLLIDE;
                }
                if (aLowerString == "manual")
                {
                    return (uint)ObjectFlags.ANIM_TRIGGER_MANUAL;
                }
                if (aLowerString == "constant")
                {
                    return (uint)ObjectFlags.ANIM_TRIGGER_CONSTANT;
                }
                return (uint)ObjectFlags.ANIM_TRIGGER_BROADCAST;
            }

            /// <summary>
            /// Builds the target mask for one animtrigger frame. "family" is me plus children and
            /// "generation" is me plus siblings; an unrecognised word targets only the object
            /// itself.
            /// </summary>
            static uint GetAnimTriggerHierarchy(string aString)
            {
                string aLowerString = aString.ToLower();
                if (aLowerString == "children")
                {
                    return (uint)ObjectFlags.ANIM_TARGET_CHILDREN;
                }
                if (aLowerString == "parent")
                {
                    return (uint)ObjectFlags.ANIM_TARGET_PARENT;
                }
                if (aLowerString == "family")
                {
                    return (uint)ObjectFlags.ANIM_TARGET_ME | (uint)ObjectFlags.ANIM_TARGET_CHILDREN;
                }
                if (aLowerString == "hierarchy")
                {
                    return (uint)ObjectFlags.ANIM_TARGET_HIERARCHY;
                }
                if (aLowerString == "siblings")
                {
                    return (uint)ObjectFlags.ANIM_TARGET_SIBLINGS;
                }
                if (aLowerString == "generation")
                {
                    return (uint)ObjectFlags.ANIM_TARGET_SIBLINGS | (uint)ObjectFlags.ANIM_TARGET_ME;
                }
                return (uint)ObjectFlags.ANIM_TARGET_ME;
            }

            /// <summary>
            /// Any other word returns 0, which animspline takes to mean the parameter is already
            /// the first frame's distance.
            /// </summary>
            static uint GetAnimSplineDistance(string aString)
            {
                string aLowerString = aString.ToLower();
                if (aLowerString == "length")
                {
                    return (uint)ObjectFlags.ANIM_SPLINE_DISTANCE_PERCENT;
                }
                if (aLowerString == "vertices")
                {
                    return (uint)ObjectFlags.ANIM_SPLINE_DISTANCE_POINTS;
                }
                return 0;
            }

            /// <summary>
            /// An unknown word returns 0, which differs from "hold" (0x100), so such anims carry no
            /// loop bit at all.
            /// </summary>
            static uint GetAnimLoopType(string aString)
            {
                string aLowerString = aString.ToLower();
                if (aLowerString == "loop")
                {
                    return (uint)ObjectFlags.ANIM_LOOP_LOOP;
                }
                if (aLowerString == "pingpong")
                {
                    return (uint)ObjectFlags.ANIM_LOOP_PINGPONG;
                }
                if (aLowerString == "hold")
                {
                    return (uint)ObjectFlags.ANIM_LOOP_HOLD;
                }
                return 0;
            }

            /// <summary>
            /// Each combined mode sets two or more of the four smooth bits. "smooth" sets all four
            /// (0x1E000), "int" both IN bits, and "out" both OUT bits; the "alt" forms set one IN
            /// bit and one OUT bit of opposite parity. "step" sets no interpolation bit, and any
            /// unrecognised word falls back to ANIM_LERP_LINEAR.
            /// </summary>
            static uint GetAnimLerpType(string aString)
            {
                string aLowerString = aString.ToLower();
                if (aLowerString == "smooth")
                {
                    return (uint)ObjectFlags.ANIM_LERP_SMOOTH_ODD | (uint)ObjectFlags.ANIM_LERP_SMOOTH_EVEN;
                }
                if (aLowerString == "int")
                {
                    return (uint)ObjectFlags.ANIM_LERP_SMOOTH_IN_ODD | (uint)ObjectFlags.ANIM_LERP_SMOOTH_IN_EVEN;
                }
                if (aLowerString == "out")
                {
                    return (uint)ObjectFlags.ANIM_LERP_SMOOTH_OUT_ODD | (uint)ObjectFlags.ANIM_LERP_SMOOTH_OUT_EVEN;
                }
                if (aLowerString == "altinout")
                {
                    return (uint)ObjectFlags.ANIM_LERP_SMOOTH_IN_EVEN | (uint)ObjectFlags.ANIM_LERP_SMOOTH_OUT_ODD;
                }
                if (aLowerString == "altoutin")
                {
                    return (uint)ObjectFlags.ANIM_LERP_SMOOTH_IN_ODD | (uint)ObjectFlags.ANIM_LERP_SMOOTH_OUT_EVEN;
                }
                if (aLowerString == "sine")
                {
                    return (uint)ObjectFlags.ANIM_LERP_SINE;
                }
                if (aLowerString == "step")
                {
                    return 0;
                }
                return (uint)ObjectFlags.ANIM_LERP_LINEAR;
            }

            /// <summary>
            /// Returns an ordinal for Spline.m_followType, not a flag bit; an unrecognised word
            /// gives SPLINE_FOLLOW_NONE (0).
            /// </summary>
            static uint GetSplineFollowType(string aString)
            {
                string aLowerString = aString.ToLower();
                if (aLowerString == "xface")
                {
                    return (uint)ObjectFlags.SPLINE_FOLLOW_XFACE;
                }
                if (aLowerString == "yface")
                {
                    return (uint)ObjectFlags.SPLINE_FOLLOW_YFACE;
                }
                if (aLowerString == "xaxis")
                {
                    return (uint)ObjectFlags.SPLINE_FOLLOW_XAXIS;
                }
                if (aLowerString == "yaxis")
                {
                    return (uint)ObjectFlags.SPLINE_FOLLOW_YAXIS;
                }
                return (uint)ObjectFlags.SPLINE_FOLLOW_NONE;
            }

            /// <summary>
            /// Returns an ordinal for Spline.m_flipType; anything other than "rotate" or "flip"
            /// gives SPLINE_FLIP_NONE (0).
            /// </summary>
            static uint GetSplineFlipType(string aString)
            {
                string aLowerString = aString.ToLower();
                if (aLowerString == "rotate")
                {
                    return (uint)ObjectFlags.SPLINE_FLIP_ROTATE;
                }
                if (aLowerString == "flip")
                {
                    return (uint)ObjectFlags.SPLINE_FLIP_FLIP;
                }
                return (uint)ObjectFlags.SPLINE_FLIP_NONE;
            }

        }
    }
}
