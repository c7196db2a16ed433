/*
 * An empty subclass; all of its behaviour comes from PersistentSingleton, applied to its own type.
 */
using UnityEngine;
public class DontDestroyOnLoad : PersistentSingleton<DontDestroyOnLoad> {
}
