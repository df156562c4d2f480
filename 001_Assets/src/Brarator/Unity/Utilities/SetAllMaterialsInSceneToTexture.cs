/*
 * Sets one texture property on every material in the scene that uses a named shader. It runs from
 * code or when Execute is ticked in the inspector, since it also updates in edit mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Brarator.Unity.Utilities {
    [ExecuteInEditMode]
    public class SetAllMaterialsInSceneToTexture : MonoBehaviour {
        public string ShaderName;
        public string ShaderProperty = "_Ramp";
        public Texture Texture;
        /// <summary>
        /// Acts as a one-shot button: Update resets it and applies once.
        /// </summary>
        public bool Execute = false;

        public void ApplyToScene() {
            if (Texture == null) {
                return;
            }

            var hash = new HashSet<Material>();
            // FindObjectsOfType returns only active objects, so renderers on inactive objects are
            // skipped.
            var renderers = FindObjectsOfType<Renderer>();
            foreach (var rend in renderers) {
                if (rend == null || rend.sharedMaterials == null) {
                    continue;
                }

                foreach (var mat in rend.sharedMaterials) {
                    if (mat != null && mat.shader != null && mat.shader.name == ShaderName) {
                        // Materials are shared between renderers, so the set handles each one once
                        // and reports a missing property only once.
                        if (hash.Contains(mat)) {
                            continue;
                        }

                        hash.Add(mat);
                        if (mat.HasProperty(ShaderProperty)) {
                            mat.SetTexture(ShaderProperty, Texture);
                        } else {
                            Debug.LogError("SetAllMaterialsInSceneToTexture Material '" + mat.name + "' has no property '" + ShaderProperty + "'");
                        }
                    }
                }
            }
        }

        private void Update() {
            if (!Execute) {
                return;
            }

            Execute = false;
            ApplyToScene();
        }

        public static void ApplyAllToScene() {
            Debug.Log("SetAllMaterialsInSceneToTexture.ApplyAllToScene");

            try {
                // Any exception is caught and logged, so one failing instance stops the loop but
                // not the caller.
                var objs = FindObjectsOfType<SetAllMaterialsInSceneToTexture>();
                foreach (var obj in objs) {
                    obj.ApplyToScene();
                }
            } catch (Exception ex) {
                Debug.LogError(ex);
            }
        }
    }
}
