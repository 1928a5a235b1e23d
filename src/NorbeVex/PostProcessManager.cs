/*
 * On load, picks the post-processing profile that matches the level type of the Terrain-tagged
 * room and assigns it to the main camera's Cinemachine post effect. The first matching entry in
 * postConfigs wins; without a Terrain object or a match, the camera keeps its profile.
 */
using UnityEngine;
using UnityEngine.PostProcessing;
using Cinemachine.PostFX;

namespace NorbeVex
{
    public class PostProcessManager : MonoBehaviour
    {
        public PostProfileAsset[] postConfigs;

        private void Awake()
        {
            var terrain = GameObject.FindGameObjectWithTag("Terrain");
            if (terrain != null)
            {
                var room = terrain.GetComponent<LevelRoom>();
                PostProcessingProfile post = null;
                for (int i = 0; i < postConfigs.Length; i++)
                {
                    if (postConfigs[i].type == room.levelType)
                    {
                        post = postConfigs[i].post;
                        break;
                    }
                }

                if (post != null)
                {
                    CinemachinePostFX postFx = Camera.main.GetComponent<CinemachinePostFX>();
                    postFx.m_Profile = post;
                }
            }
        }
    }

    /// <summary>
    /// Pairs a level type with its profile so the two can be edited together in the inspector.
    /// </summary>
    [System.Serializable]
    public class PostProfileAsset
    {
        public LevelType type;
        public PostProcessingProfile post;
    }
}
