/*
 * Grows the minimum size of a world's game object pools for template paths held in public string
 * or List<string> members tagged with a PrePoolBaseAttribute. PrePoolObject finds those members
 * once per runtime type, asks each attribute for its increment, maximum, gameplay and
 * enforce-maximum values, and passes every path to a sizing function. PrePoolTemplate loads the
 * template and raises MinSize at once, while the async route loads and resizes in a
 * fire-and-forget task. The async entry points switch to the synchronous route when the world's
 * registered PoolManagerComponent reports loading or first-stream synchronization, or when the
 * editor is preloading.
 */
namespace Game
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    
    internal static class PoolHelper
    {
        static PoolHelper()
        {
            prePoolableProperties = new System.Collections.Concurrent.ConcurrentDictionary<System.Type, PrePoolableProperty[]>();
            poolManagers = new System.Collections.Concurrent.ConcurrentDictionary<Ixtarex.Engine.World, PoolManagerComponent>();
        }

        /// <summary>
        /// Pairs a tagged member with its attribute, so the attribute can be asked for values
        /// against each instance later.
        /// </summary>
        private struct PrePoolableProperty
        {
            public readonly PrePoolBaseAttribute Attribute;
            public readonly Ixtarex.Util.FieldOrPropertyInfo Property;

            public PrePoolableProperty(PrePoolBaseAttribute attribute, Ixtarex.Util.FieldOrPropertyInfo property)
            {
                Attribute = attribute;
                Property = property;
            }
        }

        /// <summary>
        /// When false, an attribute's maximum is ignored unless that attribute enforces it, so
        /// pools can grow without bound; when true, every maximum caps the new size.
        /// </summary>
        public static bool UseMaximum { get; set; } = false;
        /// <summary>
        /// Reflection cache keyed by runtime type and filled lazily by FindPrePoolableProperties; a
        /// type with no usable tagged members maps to an empty array.
        /// </summary>
        private static System.Collections.Concurrent.ConcurrentDictionary<System.Type, PrePoolableProperty[]> prePoolableProperties;
        /// <summary>
        /// One pool manager per world, used only to decide whether async pre-pooling must run
        /// synchronously instead.
        /// </summary>
        private static System.Collections.Concurrent.ConcurrentDictionary<Ixtarex.Engine.World, PoolManagerComponent> poolManagers;

        public static void PrePool(Ixtarex.Engine.Component component)
        {
            // Uses the component's own world as the owner of the pools.
            PoolHelper.PrePool(component, component.World);
        }

        public static void PrePool(object obj, Ixtarex.Engine.World world)
        {
            PoolHelper.PrePoolObject(obj, world, PoolHelper.PrePoolTemplate);
        }

        public static void PrePoolAsync(Ixtarex.Engine.Component component)
        {
            PoolHelper.PrePoolAsync(component, component.World);
        }

        public static void PrePoolAsync(object obj, Ixtarex.Engine.World world)
        {
            // In the editor a world counts as preloading only when it has a gameplay whose level
            // has not started; a world with no gameplay is treated as started.
            var isInEditorWhilePreloading = false;
            if (Ixtarex.Engine.MainLoop.IsEditor)
            {
                isInEditorWhilePreloading = !(world.GetGameplay()?.LevelStarted ?? true);
            }

            // With no manager registered for the world the fire-and-forget route is always taken;
            // during loading, first-stream synchronization or editor preloading the pools are
            // filled before this returns.
            if (poolManagers.TryGetValue(world, out PoolManagerComponent poolManager) && 
                (poolManager.InLoading || isInEditorWhilePreloading || poolManager.InSynchronizeMOBAFirstStream))
            {
                PoolHelper.PrePool(obj, world);
            }
            else
            {
                PoolHelper.PrePoolObject(obj, world, PoolHelper.PrePoolTemplateAsyncFireAndForget);
            }
        }

        private static void PrePoolObject(object obj, Ixtarex.Engine.World world, System.Action<Ixtarex.Engine.World, string, int, int, bool, bool> prePoolTemplateFunction)
        {
            var type = obj.GetType();
            // GetOrAdd may run the factory more than once when a type is first used concurrently,
            // which only repeats the same reflection.
            var prePoolableProperties = PoolHelper.prePoolableProperties.GetOrAdd(type, FindPrePoolableProperties);

            foreach (var prop in prePoolableProperties)
            {
                int increment, max;
                bool gameplay, enforceMaximum;
                // Values are read per instance because dynamic attributes fetch them from obj's
                // own members.
                prop.Attribute.GetValues(obj, out gameplay, out increment, out max, out enforceMaximum);
                // Non-gameplay members are skipped on headless worlds; the sizing functions repeat
                // this check for callers that reach them directly.
                if (!gameplay && world.Headless)
                    continue;

                if (prop.Property.FieldOrPropertyType == typeof(string))
                {
                    // A null or non-string value passes a null path, which every sizing function
                    // ignores.
                    var templatePath = prop.Property.GetValue(obj) as string;
                    prePoolTemplateFunction(world, templatePath, increment, max, gameplay, enforceMaximum);
                }
                else if (prop.Property.FieldOrPropertyType == typeof(List<string>))
                {
                    var templatePaths = prop.Property.GetValue(obj) as List<string>;
                    // A null list is skipped; every entry in the list is sized with the same
                    // attribute values.
                    if (templatePaths != null)
                    {
                        templatePaths.ForEach(x =>
                        {
                            prePoolTemplateFunction(world, x, increment, max, gameplay, enforceMaximum);
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Synchronous sizing route; a null or empty path, or a template that loads as null, leaves
        /// every pool untouched.
        /// </summary>
        public static void PrePoolTemplate(Ixtarex.Engine.World world, string templatePath, int increment, int max, bool gameplay, bool enforceMaximum = false)
        {
            if (!gameplay && world.Headless)
                return;

            if (!string.IsNullOrEmpty(templatePath))
            {
                var tobj = Ixtarex.Templates.TObject.FromFile(templatePath);
                if (tobj != null)
                {
                    var pool = world.GetGameObjectPool(tobj);
                    // Marks the pool mandatory before resizing; the async task does not set this
                    // flag.
                    pool.Mandatory = true;
                    if (!enforceMaximum && !PoolHelper.UseMaximum)
                    {
                        max = int.MaxValue;
                    }
                    // The new size is MinSize plus increment, at least increment and at most max,
                    // and never below the current MinSize. Example: MinSize 4, increment 3,
                    // enforced max 5 gives Clamp(7, 3, 5) = 5 and Max(4, 5) = 5; with max lifted
                    // to int.MaxValue it gives 7; with MinSize 10 and max 5 the clamp gives 5 but
                    // Max keeps 10, so a pool never shrinks.
                    pool.MinSize = Ixtarex.Engine.GameMath.Max(pool.MinSize, Ixtarex.Engine.GameMath.Clamp(pool.MinSize + increment, increment, max));
                }
            }
        }

        /// <summary>
        /// Single-template counterpart of PrePoolAsync, using the same test to choose between
        /// immediate and fire-and-forget sizing.
        /// </summary>
        public static void PrePoolTemplateAsync(Ixtarex.Engine.World world, string templatePath, int increment, int max, bool gameplay, bool enforceMaximum = false)
        {
            var isInEditorWhilePreloading = false;
            if (Ixtarex.Engine.MainLoop.IsEditor)
            {
                isInEditorWhilePreloading = !(world.GetGameplay()?.LevelStarted ?? true);
            }

            if (poolManagers.TryGetValue(world, out PoolManagerComponent poolManager) &&
                (poolManager.InLoading || isInEditorWhilePreloading || poolManager.InSynchronizeMOBAFirstStream))
            {
                PoolHelper.PrePoolTemplate(world, templatePath, increment, max, gameplay, enforceMaximum);
            }
            else
            {
                Ixtarex.Util.MoreAsync.FireAndForgetTask(PrePoolTemplateAsyncTask(world, templatePath, increment, max, gameplay, enforceMaximum));
            }
        }

        /// <summary>
        /// Awaited body of the async route; it loads the template without blocking and resizes only
        /// when the size would grow.
        /// </summary>
        private static async Task PrePoolTemplateAsyncTask(Ixtarex.Engine.World world, string templatePath, int increment, int max,
            bool gameplay, bool enforceMaximum)
        {
            if (!gameplay && world.Headless)
                return;

            if (!string.IsNullOrEmpty(templatePath))
            {
                var tobj = await Ixtarex.Templates.TObject.FromFileAsync(templatePath);
                if (tobj != null)
                {
                    var pool = world.GetGameObjectPool(tobj);
                    if (!enforceMaximum && !PoolHelper.UseMaximum)
                    {
                        max = int.MaxValue;
                    }
                    // Same bound as the synchronous route: MinSize 2, increment 4, enforced max 5
                    // gives Clamp(6, 4, 5) = 5, so SetMinSizeAsync(5) runs; had MinSize already
                    // been 5, no resize would happen.
                    int size = Ixtarex.Engine.GameMath.Clamp(pool.MinSize + increment, increment, max);
                    if (pool.MinSize < size)
                    {
                        await pool.SetMinSizeAsync(size);
                    }
                }
            }
        }

        /// <summary>
        /// Adapter with the Action signature PrePoolObject expects, so the async route reuses the
        /// same member walk.
        /// </summary>
        private static void PrePoolTemplateAsyncFireAndForget(Ixtarex.Engine.World aWorld, string templatePath, int increment,
            int max, bool gameplay, bool enforceMaximum)
        {
            Ixtarex.Util.MoreAsync.FireAndForgetTask(PrePoolTemplateAsyncTask(aWorld, templatePath, increment, max, gameplay, enforceMaximum));
        }

        /// <summary>
        /// Collects public instance fields and properties carrying a PrePoolBaseAttribute; tagged
        /// members whose type is neither string nor List&lt;string&gt; are dropped here, so they
        /// never reach the sizing functions.
        /// </summary>
        private static PrePoolableProperty[] FindPrePoolableProperties(System.Type type)
        {
            List<PrePoolableProperty> properties = new List<PrePoolableProperty>();

            foreach (var member in Ixtarex.Util.MoreReflection.GetFieldsOrProperties(type,
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
            {
                var attrib = member.GetCustomAttribute<PrePoolBaseAttribute>();
                if (attrib != null)
                {
                    if (member.FieldOrPropertyType == typeof(string) || member.FieldOrPropertyType == typeof(List<string>))
                    {
                        properties.Add(new PrePoolableProperty(attrib, member));
                    }
                }
            }

            return properties.ToArray();
        }

        public static void AddPoolManager(PoolManagerComponent poolManager)
        {
            // TryAdd keeps the first manager registered for a world; a second one for the same
            // world is not stored.
            poolManagers.TryAdd(poolManager.World, poolManager);
        }

        public static void RemovePoolManager(PoolManagerComponent poolManager)
        {
            // Removes whichever entry is keyed by this manager's world, even if a different
            // manager registered it.
            poolManagers.TryRemove(poolManager.World, out _);
        }
    }
}
