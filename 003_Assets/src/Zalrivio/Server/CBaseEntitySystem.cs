/*
 * Acts as the base server system registered under ID 104 with the name EntitySystem. It gives
 * subclasses empty hooks that object entities and map entities call when they connect, disconnect,
 * change group, switch sync role, or gain and lose containers. Entities reach the sync system
 * through GetSyncSystem, which looks up system 118 on the parent app, so that system has to be
 * registered before entities are attached. A static client entity type, 1 by default, is shared by
 * every instance and is read or changed through the two DefClientEntityType overloads.
 */
using System;

namespace Zalrivio.Server
{
    public class CBaseEntitySystem : GLib.Network.GDsSystem, IDisposable
    {
        public const int eRM_OBJ_NO_COMMENT = 0;
        public const int eRM_OBJ_EXIT_WORLD = 1;
        public const int eRM_OBJ_TRANSLATE_REGION = 2;
        public const int eRM_OBJ_ERROR = 3;
        public const int eRM_OBJ_DUPLICATED = 4;

        public CBaseEntitySystem() : base()
        {
        }

        /// <summary>
        /// Because this field is static, a change made through DefClientEntityType(int) is seen by
        /// every entity system in the process.
        /// </summary>
        private static int sm_iClientEntityType = 1;

        ~CBaseEntitySystem()
        {
        }

        public void Dispose()
        {
        }

        public override string SystemName()
        {
            return "EntitySystem";
        }

        public override int SystemID()
        {
            return 104;
        }

        public virtual void OnObjEntityConnected(CGameObjEntity pEntity)
        {
        }

        public virtual void OnObjEntityDisconnected(CGameObjEntity pEntity)
        {
        }

        public virtual void OnObjEntityGroupChanged(CGameObjEntity pEntity, int iGrpID)
        {
        }

        public virtual void OnSyncRoleSwitched(CGameObjEntity pEntity)
        {
        }

        public virtual void OnSwitchSyncRoleFailed(CGameObjEntity pEntity, int eRslt)
        {
        }

        public virtual void OnMapEntityInserted(CGameMeContainer pContainer)
        {
        }

        public virtual void OnMapEntityErase(CGameMeContainer pContainer)
        {
        }

        public virtual void OnMapEntityConnected(CGameMapEntity pMapEntity)
        {
        }

        public virtual void OnMapEntityDisconnected(CGameMapEntity pMapEntity)
        {
        }

        public virtual GLib.Network.GScSyncSystem GetSyncSystem()
        {
            // The cast throws if system 118 is not a GScSyncSystem, while a null result from
            // GetSystem passes through the cast as null.
            return (GLib.Network.GScSyncSystem)GetParentApp().GetSystem(118);
        }

        public static int DefClientEntityType()
        {
            return CBaseEntitySystem.sm_iClientEntityType;
        }

        public static void DefClientEntityType(int iVal)
        {
            CBaseEntitySystem.sm_iClientEntityType = iVal;
        }

        private CApp _GetSvApp()
        {
            return (CApp)GetParentApp();
        }

        protected override bool _Initialize()
        {
            return true;
        }

        protected override bool _InitializeLoop(int iSkip, float fTimePass)
        {
            return true;
        }
    }
}
