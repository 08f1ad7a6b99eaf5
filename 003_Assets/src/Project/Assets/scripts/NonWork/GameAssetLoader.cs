/*
 * Collects the names of the assets a battle needs and hands them to AssetModel as one load task,
 * calling the caller's delegate once the last one finishes. The names come from the StageInfo in
 * CrossSceneDataModel: every own general and every general in each enemy group adds its model,
 * head and equipment names. Dictionaries serve as sets, so a name shared by several generals is
 * queued once. LoadAssets must run before any task callback, because it stores the delegate and
 * the expected count that OnTaskFinished compares against.
 */
using System.Collections.Generic;

using UnityEngine;

public class GameAssetLoader {
    public delegate void OnAssetLoaded();

    private OnAssetLoaded onAssetLoaded;
    /// <summary>
    /// Number of names in the current load request, set by LoadAssets and read by OnTaskFinished.
    /// </summary>
    private int assetCount;

    private string[] battleNecessaries =
        new string[]{ "bdMethod_Bell", "bdMethod_Box"
                     ,"bdMethod_Carton", "bdMethod_CoinBox"
                     ,"bdMethod_CoinBoxValue", "lovelove"
                     ,"ui_dead01", "ui_dead_006" };

        public GameAssetLoader() {
        }
        private void OnDestroy() {
            MRelease.ClearAllObjectPoint(this);
        }

        public void LoadAssets(OnAssetLoaded oal) {
            AnimationData.Initial();

            List<string> assetsToLoad = new List<string>();
            // 加入目前資料內的素材
            assetsToLoad.AddRange(AssetsToLoad());

            // The delegate and count are stored before the task starts, so a callback that arrives
            // right away still sees them.
            onAssetLoaded = oal;
            assetCount = assetsToLoad.Count;

            AssetModel.Instance.InceptTask(assetsToLoad, OnTaskFinished);
        }
        private void OnTaskFinished(int idx) {
            // The delegate fires only on the index of the last asset; with 3 assets that is idx 2.
            if (idx+1 == assetCount && onAssetLoaded != null) { onAssetLoaded.Invoke(); }
        }

        private IEnumerable<string> AssetsToLoad() {
            Dictionary<string, bool> assetsMap = new Dictionary<string, bool>();
            // Enemy generals come as an array of arrays, so the loop below walks each inner group.
            StageInfo si = (StageInfo)CrossSceneDataModel.Instance.objectTable["StageInfo"];
            foreach (General g in si.mineGenerals) {
                AddAssets(assetsMap, AssetsOfGeneral(g));
            }
            foreach (General[] gs in si.enemyGenerals) {
                foreach (General g in gs) {
                    AddAssets(assetsMap, AssetsOfGeneral(g));
                }
            }
            // Only the keys are returned; the bool values just mark presence.
            return assetsMap.Keys;
        }
        private IEnumerable<string> AssetsOfGeneral(General general) {
            List<string> assetList = new List<string>();
            // 只有modelID != "0"的才算是存在的武將
            if (general.modelID != "0") {
                assetList.Add(general.modelID);
                // HeadID 0 adds nothing; any other value is stored one higher, so HeadID 4 yields
                // the name "5".
                if (general.HeadID != 0) {
                    assetList.Add((general.HeadID+1).ToString());
                }
                if (general.Equip_ID != "0") {
                    assetList.Add(general.Equip_ID);
                }
            }

            return assetList;
        }

        /// 計算所有武將角色可能擁有的特效素材
        private IEnumerable<string> AssetsOfMotionID(int motionID) {
            PoseTable pt = (PoseTable)CrossSceneDataModel.Instance.objectTable["PoseTable"];
            Dictionary<string, bool> assetsMap = new Dictionary<string, bool>();

            foreach (var pair in pt.table) {
                // 如果在此招表找不到角色的招式，就略過此招
                PoseTable.Pose pose = null;
                // Pose tables without this motion ID are skipped.
                if (! pair.Value.TryGetValue(motionID, out pose)) { continue; }

                BscFullData bfd = null;
                // A pose whose bsc name is missing from mFullDataList is logged and skipped, so
                // the other poses still add their assets.
                try {
                    bfd = AnimationData.mBSCData.mFullDataList[pose.bscName];
                }
                catch (System.Exception e) {
                    Debug.LogError(e.Message + " (" + pose.bscName + ")");
                    continue;
                }
                AddAssets(assetsMap, AssetsOfBsc(bfd));
            }
            return assetsMap.Keys;
        }
        private IEnumerable<string> AssetsOfBsc(BscFullData bfd) {
            Dictionary<string, bool> assetsMap = new Dictionary<string, bool>();

            // SFX entries add SP1 from each frame, Hit entries add both SP1 and SP2, and other
            // data types add nothing; empty names are skipped.
            foreach (var each in bfd.mDataList) {
                if (each.mDataType == BscDataType.SFX) {
                    foreach (var frame in each.mFrameDataList) {
                        if (frame.SP1 != string.Empty) { AddAsset(assetsMap, frame.SP1); }
                    }
                }
                else if (each.mDataType == BscDataType.Hit) {
                    foreach (var frame in each.mFrameDataList) {
                        if (frame.SP1 != string.Empty) { AddAsset(assetsMap, frame.SP1); }
                        if (frame.SP2 != string.Empty) { AddAsset(assetsMap, frame.SP2); }
                    }
                }
            }

            return assetsMap.Keys;
        }

        private void AddAssets(Dictionary<string, bool> assetMap, IEnumerable<string> assetsToAdd) {
            foreach (string assetName in assetsToAdd) {
                // Checking the key first keeps Add from throwing on a name already in the set.
                if (!assetMap.ContainsKey(assetName)) { assetMap.Add(assetName, true); }
            }
        }
        private void AddAsset(Dictionary<string, bool> assetMap, string assetName) {
            if (!assetMap.ContainsKey(assetName)) { assetMap.Add(assetName, true); }
        }
}
