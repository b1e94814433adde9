/*
 * Finds sprites by name across a list of SpriteAtlas assets and keeps a path-keyed cache for
 * objects loaded from Resources.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace DraneTro.resources
{
    public class ResourcesService
    {
        private readonly SpriteAtlas[] m_atlases;

        // Using path as key.
        private Dictionary<string, UnityEngine.Object> m_cache = new Dictionary<string, UnityEngine.Object>();

        public ResourcesService(SpriteAtlas[] atlases)
        {
            m_atlases = atlases;
        }

        public Sprite LoadSprite(string name)
        {
          	foreach (var atlas in m_atlases) {
				var sp = atlas.GetSprite (name);
				// Uses Unity's object truth test, which is false for null or a destroyed sprite.
				// The first atlas that has the name wins, so earlier atlases shadow later ones.
				if (sp) {
					return sp;
				}
			}

			Debug.LogWarningFormat ("Sprite with name '{0}' not exists", name);
			return null;            
        }

        private T Load<T>(string path) where T : UnityEngine.Object
        {
			UnityEngine.Object loaded;
            if (!m_cache.TryGetValue(path, out loaded))
            {
				loaded = Resources.Load<T>(path);
                // Null results are cached too, so a missing path is not looked up again.
                m_cache.Add(path, loaded);
            }

            // Also catches a cached object requested later under a different type; that call
            // returns null without reloading.
            if (!(loaded is T))
            {
                Debug.LogErrorFormat("Resources: Loaded of of type {0} at path, but expected type is {1}",
					loaded == null ? "[null]" : loaded.GetType().Name, typeof(T).Name);
                return null;
            }

			return loaded as T;
        }
    }
}
