/*
 * Swaps the shaders on a character's materials, either for a fixed pair of cutout shaders on
 * matching GPUs or for a named shader. The GPU renderer name comes from a Java helper class, so
 * GetRendererName and ReplaceForDevice depend on Android. The shaders are replaced on each direct
 * child's MeshRenderers, on each child's own renderer and on the root's renderer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class ShaderReplace
    {
        public ShaderReplace()
        {
        }

        public static string GetRendererName()
        {
            // The using block disposes the Java class handle once the static call returns.
            using (AndroidJavaClass pUnity = new AndroidJavaClass("com.QualeZa.tools.AppUtility"))
            {
                String deviceName = pUnity.CallStatic<String>("GetRendererName");
                return deviceName;
            }
        }

        public static bool TestDeviceName(String deviceName)
        {
           // Matches when the name contains the vendor string and any of the three model
           // substrings. The search is case-sensitive.
           return (deviceName.IndexOf("Adreno") >= 0 && (deviceName.IndexOf("205") >= 0 || deviceName.IndexOf("200") >= 0 || deviceName.IndexOf("203") >= 0));
        }

        public static void ReplaceForDevice(GameObject character)
        {
            String deviceName = GetRendererName();
            Boolean bSet = false;
            if(bSet || TestDeviceName(deviceName))
            {
                ReplaceShader(character);
            }
        }

        /// <summary>
        /// Only materials whose shader name is one of the two listed cutout shaders switch to
        /// "Diffuse". Every other material is left alone.
        /// </summary>
        public static void ReplaceShader(GameObject character)
        {
            List<string> shaderList = new List<string>();
            shaderList.Add("Transparent/Cutout/Bumped Diffuse");
            shaderList.Add("Transparent/Cutout/Diffuse");

            // Only direct children are iterated. GetComponentsInChildren then covers each child's
            // whole subtree, including the child itself.
            for (int i = 0; i < character.transform.GetChildCount(); i++)
            {
                GameObject gObj = character.transform.GetChild(i).gameObject;
      
                MeshRenderer[] meshArray = gObj.GetComponentsInChildren<MeshRenderer>();
                foreach (MeshRenderer child in meshArray)
                {
                    // Reading .materials gives this renderer its own copies of the materials, so
                    // the change does not alter shared material assets.
                    foreach (Material mat in child.materials)
                    {
                        if (mat.shader != null && shaderList.IndexOf(mat.shader.name) >= 0)
                        {
                            mat.shader = Shader.Find("Diffuse");
                        }
                    }
                }

                // On the renderer itself only the first material is checked, through .material.
                if (gObj.renderer != null && gObj.renderer.material.shader != null && shaderList.IndexOf(gObj.renderer.material.shader.name) >= 0)
                {
                    gObj.renderer.material.shader = Shader.Find("Diffuse");
                }
            }

            if (character.renderer != null && character.renderer.material.shader != null && shaderList.IndexOf(character.renderer.material.shader.name) >= 0)
            {
                character.renderer.material.shader = Shader.Find("Diffuse");
            }
        }

        /// <summary>
        /// Unlike the other overload, this one replaces every MeshRenderer material below the
        /// direct children whatever its current shader is. The renderer branches still require a
        /// non-null current shader.
        /// </summary>
        public static void ReplaceShader(GameObject character, string sShaderName)
        {
            Debug.Log("Using Shader :" + sShaderName);
            for (int i = 0; i < character.transform.GetChildCount(); i++)
            {
                GameObject gObj = character.transform.GetChild(i).gameObject;

                MeshRenderer[] meshArray = gObj.GetComponentsInChildren<MeshRenderer>();
                foreach (MeshRenderer child in meshArray)
                {
                    foreach (Material mat in child.materials)
                    {
                        mat.shader = Shader.Find(sShaderName);
                    }
                }

                if (gObj.renderer != null && gObj.renderer.material.shader != null)
                {
                    gObj.renderer.material.shader = Shader.Find(sShaderName);
                }
            }

            if (character.renderer != null && character.renderer.material.shader != null)
            {
                character.renderer.material.shader = Shader.Find(sShaderName);
            }
        }
    } // end class
}
