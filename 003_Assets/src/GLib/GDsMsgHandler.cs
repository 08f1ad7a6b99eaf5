/*
 * Dispatches received messages to callbacks. Each handler holds callbacks keyed by the full type
 * ID, sub-handlers keyed by message type, and parent and child links that form a chain. HandleMsg
 * tries the sub-handler for the message's type, then its own callbacks, and passes a message up to
 * the parent when nothing handled it, or always when ForceChain is set. ChainParentMsgHandler
 * splices a new parent in between a handler and its current parent, or detaches the handler when
 * given null.
 */
using System;
using System.Collections.Generic;

namespace GLib.Network
{
    public class GDsMsgHandler : IDisposable
    {
        public GDsMsgHandler()
        {
            m_ChildHandler = null;
            m_ParentHandler = null;

            m_mapRegistry = new Dictionary<int, FnMsgEvent>();
            m_mapSubHandler = new Dictionary<int, GDsMsgHandler>();
            m_bForceChain = false;
        }

        ~GDsMsgHandler()
        {
            m_ChildHandler = null;
            m_ParentHandler = null;
        }

        //IDispose
        public void Dispose()
        {
            // After Dispose both maps are null, so a later HandleMsg or registration call throws
            // NullReferenceException.
            m_ChildHandler = null;
            m_ParentHandler = null;

            if (m_mapRegistry != null)
            {                
                m_mapRegistry.Clear();
            }
            m_mapRegistry = null;
            m_mapSubHandler = null;
            m_mapSubHandler = null;
        }

        public void ForceChain(bool b)
        {
            m_bForceChain = b;
        }

        public bool ForceChain()
        {
            return m_bForceChain;
        }

        public bool HandleMsg(GDsMsg msg, GDsStub stub)
        {
            return HandleMsg(msg, stub, true);
        }

        /// <summary>
        /// Returns true if any handler along the way ran a callback for this message.
        /// </summary>
        public bool HandleMsg(GDsMsg msg, GDsStub stub, bool bCheckType)
        {
            {
                //Type switch
                int iSubType = msg.GetMsgType();

                bool bHandle = false;
                // Message type 0, or bCheckType false, skips the sub-handlers and goes straight to
                // this handler's callbacks.
                if (bCheckType && iSubType != 0)
                {
                    GDsMsgHandler pChildHandler = null;
                    if (m_mapSubHandler.TryGetValue(iSubType, out pChildHandler))
                    {
                        // The sub-handler is called with type checking on, so it may dispatch to
                        // its own sub-handlers and chain to its own parent before this handler
                        // tries its callbacks.
                        bHandle |= pChildHandler.HandleMsg(msg, stub);                        
                    }

                    // no sub-handler handled it
                    if (bHandle == false)
                    {
                        bHandle |= __HandleMsg(msg, stub);
                    }                    
                }
                else
                {
                    //without checking type, handle it directly
                    if (__HandleMsg(msg, stub))
                    {
                        bHandle = true;
                    }
                }

                //no one could handle this msg, chain to the parent
                if (bHandle == false || m_bForceChain)
                {
                    // With ForceChain set, the parent also receives messages already handled here,
                    // so one message can run several callbacks.
                    if (m_ParentHandler != null)
                    {
                        bHandle |= m_ParentHandler.HandleMsg(msg, stub);
                    }
                }

                // A failure is logged only when there was a parent to try; a root handler fails
                // silently.
                if (bHandle == false && m_ParentHandler != null)
                {
                    GUtDebug.Print(string.Format("HandleMsg fail: {0} ({1}:{2})", msg.MsgName(), msg.GetMsgType(), msg.GetMsgID()));
                }

                return bHandle;
            }
        }

        /// <summary>
        /// The lookup key is GetTypeID, the packed type and ID, so a callback only matches if it
        /// was registered under that combined value, for example MakeMsgTypeID(type, id).
        /// </summary>
        private bool __HandleMsg(GDsMsg msg, GDsStub stub)
        {
            //handle it directly
            int iTypeID = msg.GetTypeID();

            FnMsgEvent pFn = null;
            if (m_mapRegistry.TryGetValue(iTypeID, out pFn))
            {
                pFn(msg, stub);
                return true;
            }

            return false;
        }

        public void AddSubHandler(int iSubType, GDsMsgHandler h)
        {
            // Dictionary.Add throws ArgumentException for a type that is already present; call
            // RemoveSubHandler first to replace it.
            m_mapSubHandler.Add(iSubType, h);
        }

        public void RemoveSubHandler(int iSubType)
        {
            m_mapSubHandler.Remove(iSubType);
        }

        public delegate void FnMsgEvent(GDsMsg msg, GDsStub stub);

        public void RegisterMsgHandler(int iMsgID, FnMsgEvent fn)
        {
            // The key must be the combined type ID that __HandleMsg looks up, whatever the
            // parameter name says; a duplicate key throws ArgumentException.
            m_mapRegistry.Add(iMsgID, fn);
        }

        public void ChainParentMsgHandler(GDsMsgHandler parentHandler)
        {
            // Chain the object with the new parent
            if (parentHandler != null)
            {                
                // Trace: with A as B's parent, B.ChainParentMsgHandler(P) runs
                // P._ChainMsgHandler(A, B), which sets P.parent = A, A.child = P, P.child = B and
                // B.parent = P, giving the chain A, P, B.
                parentHandler._ChainMsgHandler(m_ParentHandler, this);
            }
            else
            {
                //detach
                _UnChainMsgHandler(true, false);
            }
        }

        public GDsMsgHandler GetParentMsgHandler()
        {
            return m_ParentHandler;
        }

        protected void _ChainMsgHandler(GDsMsgHandler pParentHandler, GDsMsgHandler pChildHandler)
        {
            // Self-links are skipped, so this call never makes a handler its own parent or child.
            if (pParentHandler != this)
            {                
                m_ParentHandler = pParentHandler;
                if (pParentHandler != null)
                {
                    pParentHandler.m_ChildHandler = this;
                }
            }

            if (pChildHandler != this)
            {
                m_ChildHandler = pChildHandler;
                if (pChildHandler != null)
                {
                    pChildHandler.m_ParentHandler = this;
                }
            }
        }

        /// <summary>
        /// Removes this handler by joining its neighbours: the parent's child becomes this
        /// handler's child, and the child's parent becomes this handler's parent, each only when
        /// its flag is set. ChainParentMsgHandler(null) passes only the parent flag, so the child
        /// keeps its parent link to this handler.
        /// </summary>
        protected void _UnChainMsgHandler(bool bUnChainParent, bool bUnChainChild)
        {
            if (bUnChainParent && m_ParentHandler != null)
            {
                // When parent and child are the same handler, the link is cleared instead, so that
                // handler is not made to point at itself.
                if (m_ParentHandler == m_ChildHandler)
                {
                    m_ParentHandler.m_ChildHandler = null;
                }
                else
                {
                    m_ParentHandler.m_ChildHandler = m_ChildHandler;
                }
            }

            if (bUnChainChild && m_ChildHandler != null)
            {
                if (m_ChildHandler == m_ParentHandler)
                {
                    m_ChildHandler.m_ParentHandler = null;
                }
                else
                {
                    m_ChildHandler.m_ParentHandler = m_ParentHandler;
                }
            }

            if (bUnChainParent)
                m_ParentHandler = null;

            if (bUnChainChild)
                m_ChildHandler = null;
        }

        //data
        protected Dictionary<int, FnMsgEvent> m_mapRegistry;
        protected Dictionary<int, GDsMsgHandler> m_mapSubHandler;

        /// <summary>
        /// Dispatch only ever follows m_ParentHandler; the child link is used only by the chaining
        /// methods.
        /// </summary>
        private GDsMsgHandler m_ChildHandler;
        private GDsMsgHandler m_ParentHandler;

        private bool m_bForceChain;
    }
}
