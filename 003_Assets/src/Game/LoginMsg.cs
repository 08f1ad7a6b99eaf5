/*
 * Defines the network messages of the login flow: the login request and result, the security-card
 * check and profile update, the gamebase list query, entering a gamebase and entering the game
 * world. Each class derives from GDsMsg, passes two numbers to its constructor, and returns a
 * fresh empty instance of itself from MakeNew. Each class also has one DoSerialize that works in
 * both directions, with pStream.WriteMode() deciding whether fields are written out or filled in.
 * Because of this, the order of the Serialize calls is the layout on the wire, and both sides must
 * keep it the same.
 */
using System.Collections.Generic;
using GLib;
using GLib.Network;
using Zalrivio.Server;

namespace Game
{
    /// <summary>
    /// 登入，按这格式写并向服务器发送
    /// </summary>
    public class CLgMsgLoginRequest : GDsMsg
    {
        public CLgMsgLoginRequest()
            : base(2, 1)
        {
            // The account type is the first value serialized, so it always goes out even when left
            // at this default of 0.
            m_AccountType = 0;
        }

        ~CLgMsgLoginRequest()
        { }

        public override GDsSerializable MakeNew()
        {
            return new CLgMsgLoginRequest();
        }

        /// <summary>
        /// The order is account type, account, plain password, MD5 string, SHA1 string, MAC
        /// address, server ID, then the extra data. Inserting or moving a Serialize call shifts
        /// every later field for the receiver.
        /// </summary>
        public override bool DoSerialize(GDsSerializeStream pStream)
        {
            pStream.EnableGuardByte(false);
            pStream.Serialize(ref this.m_AccountType, 32);
            pStream.Serialize(ref this.m_Account, false);
            pStream.Serialize(ref this.m_sPassword, false);
            pStream.Serialize(ref this.m_PasswordMD5, false);
            pStream.Serialize(ref this.m_PasswordSHA1, false);
            pStream.Serialize(ref this.m_MACAddress, false);
            pStream.Serialize(ref this.m_iServerID, 32);    // 伺服器ID，已不使用，隨便填都行
            // The extra bytes are handled only when writing: first a count with width 32, then
            // each byte with width 8. With the default one-element array this sends a count of 1
            // followed by a single 0. Reading consumes neither, so a decoded instance keeps its
            // default array.
            if (pStream.WriteMode())
            {
                int iCount = m_vExtData.Length;
                pStream.Serialize(ref iCount, 32);
                for (int i = 0; i < iCount; i++)
                {
                    uint n = (uint)m_vExtData[i];
                    pStream.Serialize(ref n, 8);
                }
            }
            return true;
        }

        public int m_AccountType;
        public string m_Account = string.Empty;             // 帐号
        public string m_sPassword = string.Empty;           // 通行码
        public string m_PasswordMD5 = string.Empty;         // MD5通行码密文
        public string m_PasswordSHA1 = string.Empty;        // SHA1通行码密文
        public string m_MACAddress = string.Empty;          // MAC地址，已不使用，留空客户端自己会传
        public int m_iServerID;                             // 伺服器ID，已不使用，隨便填都行
        /// <summary>
        /// Not serialized in DoSerialize, so this value never travels with the message.
        /// </summary>
        public int m_iISP;
        /// <summary>
        /// Must not be null when writing, because its Length is read to produce the count.
        /// </summary>
        public byte[] m_vExtData = new byte[1];             // 额外数据，目前不使用
    };

    /// <summary>
    /// 登入结果，接收此包时会跳出密保卡系统
    /// </summary>
    public class CLgMsgLoginResult : GDsMsg
    {
        public CLgMsgLoginResult()
            : base(102, 2)
        {
            // Created here so that DoSerialize can write from it or read into it without a null
            // check.
            m_configExtraDate = new GUtConfiguration();
        }

        public override GDsSerializable MakeNew()
        {
            return new CLgMsgLoginResult();
        }

        public override bool DoSerialize(GDsSerializeStream pStream)
        {
            pStream.EnableGuardByte(false);
            pStream.Serialize(ref this.m_iAccountID, 32);           // 完成登入的帐号ID
            pStream.Serialize(ref this.m_iResult, 32);              // 登入结果，看LG_DEF.h
            pStream.Serialize(ref this.m_iLoginSerial, 32);         // 登入流水号，在Log上用的
            pStream.Serialize(ref this.m_iUseSecurityLock, 32);     // 是否用到密保卡，若为0则不用，若为1则需要後续步骤
            pStream.Serialize(ref this.m_sSecurityCardID, false);   // 密保卡号码
            // After the five fixed fields, GUtConfiguration reads or writes the configuration
            // block through the stream's underlying memory stream. Both sides must agree on this
            // position.
            if (pStream.WriteMode())
            {
                m_configExtraDate.SerializeTo(pStream.GetMemoryStream());
            }
            else
            {
                m_configExtraDate.SerializeFrom(pStream.GetMemoryStream());
            }
            return true;
        }
        public int m_iAccountID;                                    // 帐号ID
        public int m_iResult;                                       // 登入结果
        public int m_iLoginSerial;                                  // 登入流水号
        public int m_iUseSecurityLock;                              // 是否使用密保卡
        public string m_sSecurityCardID = string.Empty;             // 密保卡号码
        public GUtConfiguration m_configExtraDate;                  // 额外数据，目前不使用
    };

    /// <summary>
    /// 送出对应密保卡卡号
    /// </summary>
    public class CLgMsgCheckSecurityCodeRequest : GDsMsg
    {
        public CLgMsgCheckSecurityCodeRequest()
            : base(2, 3)
        {
            m_vSecurityCode = new List<string>();
        }

        public override GDsSerializable MakeNew()
        {
            return new CLgMsgCheckSecurityCodeRequest();
        }

        /// <summary>
        /// There is no EnableGuardByte call here, unlike most messages in this file, so the
        /// stream's current guard setting applies. The layout is a count with width 32, followed by
        /// that many strings.
        /// </summary>
        public override bool DoSerialize(GDsSerializeStream pStream)
        {
            // When writing, the count is the list size. When reading, the Serialize call replaces
            // it with the count found in the stream.
            int iCount = m_vSecurityCode.Count;
            pStream.Serialize(ref iCount, 32);
            if (pStream.WriteMode())
            {
                for (int i = 0; i < iCount; i++)
                {
                    string n = m_vSecurityCode[i];
                    pStream.Serialize(ref n, false);
                }
            }
            else
            {
                // Strings read from the stream are appended, so the list should be empty before
                // decoding; the constructor supplies an empty one. For example, writing
                // ["12","34"] sends 2, "12", "34", and reading that gives back the same two
                // entries.
                for (int i = 0; i < iCount; i++)
                {
                    string n = string.Empty;
                    pStream.Serialize(ref n, false);
                    m_vSecurityCode.Add(n);
                }
            }
            return true;
        }

        public List<string> m_vSecurityCode;                        // 密保卡连结码
    };

    /// <summary>
    /// 密保卡检查结果
    /// </summary>
    public class CLgMsgCheckSecurityCodeResult : GDsMsg
    {
        public CLgMsgCheckSecurityCodeResult()
            : base(102, 4)
        {
            m_iResult = 0;
            m_sMsg = string.Empty;
        }

        ~CLgMsgCheckSecurityCodeResult()
        { }

        public override GDsSerializable MakeNew()
        {
            return new CLgMsgCheckSecurityCodeResult();
        }

        public override bool DoSerialize(GDsSerializeStream pStream)
        {
            pStream.EnableGuardByte(false);
            pStream.Serialize(ref this.m_iResult, 32);      // 密保卡验证结果
            pStream.Serialize(ref this.m_sMsg, false);      // 密保卡验证详细讯息
            return true;
        }

        public int m_iResult;       // 密保卡验证结果
        public string m_sMsg;       // 密保卡验证详细讯息
    };

    /// <summary>
    /// 更新密保卡个人化资讯请求
    /// </summary>
    public class CLgMsgUpdateProfileRequest : GDsMsg
    {
        public CLgMsgUpdateProfileRequest()
            : base(2, 5)
        {
            m_vData = new List<string>();
        }
        ~CLgMsgUpdateProfileRequest()
        { }
        public override GDsSerializable MakeNew()
        {
            return new CLgMsgUpdateProfileRequest();
        }

        /// <summary>
        /// Uses the same count-then-strings layout as the security-code request, also without an
        /// EnableGuardByte call. Decoded strings are appended to m_vData.
        /// </summary>
        public override bool DoSerialize(GDsSerializeStream pStream)
        {
            int length = m_vData.Count;
            pStream.Serialize(ref length, 32);
            if (pStream.WriteMode())
            {
                for (int i = 0; i < length; i++)
                {
                    string n = m_vData[i];
                    pStream.Serialize(ref n, false);
                }
            }
            else
            {
                for (int i = 0; i < length; i++)
                {
                    string n = string.Empty;
                    pStream.Serialize(ref n, false);
                    m_vData.Add(n);
                }
            }

            return true;
        }

        public List<string> m_vData;                        // 密保卡更新亂數值
    };

    /// <summary>
    /// 更新密保卡个人化资讯结果
    /// </summary>
    public class CLgMsgUpdateProfileResult: GDsMsg
    {
        public CLgMsgUpdateProfileResult()
            : base(2, 6)
        {
            m_iResult = 0;
            m_sMsg = string.Empty;
        }
        ~CLgMsgUpdateProfileResult()
        { }
        public override GDsSerializable MakeNew()
        {
            return new CLgMsgUpdateProfileResult();
        }
        public override bool DoSerialize(GDsSerializeStream pStream)
        {
            // The result code comes first and the detail message second. A reader must use the
            // same order.
            pStream.EnableGuardByte(false);
            pStream.Serialize(ref this.m_iResult, 32);      // 密保卡更新结果
            pStream.Serialize(ref this.m_sMsg, false);     // 密保卡验证详细讯息
            return true;
        }
        public int m_iResult;                                         // 密保卡更新结果
        public string m_sMsg;                              // 密保卡更新详细讯息
    }

    /// <summary>
    /// 请求可登入角色分流 ID
    /// </summary>
    public class CLgMsgAskGamebaseListRequest : GDsMsg
    {
        public CLgMsgAskGamebaseListRequest()
            : base(2, 7)
        {
        }

        public override GDsSerializable MakeNew()
        {
            return new CLgMsgAskGamebaseListRequest();
        }

        /// <summary>
        /// Has no fields of its own; the only step is turning off the guard byte.
        /// </summary>
        public override bool DoSerialize(GDsSerializeStream pStream)
        {
            pStream.EnableGuardByte(false);
            return true;
        }
    };

    /// <summary>
    /// 线上角色分流 ID 列表
    /// </summary>
    public class CLgMsgAskGamebaseListResult : GDsMsg
    {
        /// <summary>
        /// State levels range from fluent to full, plus no response. Nothing in this class reads
        /// them.
        /// </summary>
        public const int STATE_UNKNOW = 0;      // 未知
        public const int STATE_FLUENT = 1;      // 非常通順
        public const int STATE_NORMAL = 2;      // 一般順暢
        public const int STATE_CROWDED = 3;     // 有點擁擠
        public const int STATE_FULL = 4;        // 服務器滿載
        public const int STATE_NO_RESPONSE = 5; // (沒回應)

        public CLgMsgAskGamebaseListResult()
            : base(102, 8)
        {
            m_iGamebaseNum = 0;
            m_vGamebaseInfo = new List<CCtGamebaseInfo>();
        }

        public override GDsSerializable MakeNew()
        {
            return new CLgMsgAskGamebaseListResult();
        }

        public override bool DoSerialize(GDsSerializeStream pStream)
        {
            pStream.EnableGuardByte(false);
            // The count is serialized first. When writing, the loop runs up to m_iGamebaseNum
            // rather than the list's Count, so m_iGamebaseNum must not exceed the list size or the
            // list indexer throws.
            pStream.Serialize(ref this.m_iGamebaseNum, 32); // 大廳線上的數量
            if (pStream.WriteMode())
            {
                for (int i = 0; i < m_iGamebaseNum; i++)
                {
                    CCtGamebaseInfo n = m_vGamebaseInfo[i];
                    // Each entry has five fields in this order: index, ID, name, state, player
                    // count. The read branch below must list them in exactly the same order.
                    pStream.Serialize(ref n.iGamebaseIndex, 32);    // 大廳此次LOGIN送出的順序 (後走)
                    pStream.Serialize(ref n.iGamebaseID, 32);       // 大廳ID (先飆)
                    pStream.Serialize(ref n.sGamebaseName, false);  // 大廳名，可為null pointer 20110620
                    pStream.Serialize(ref n.iGamebaseState, 32);    // 大廳人數現況
                    pStream.Serialize(ref n.iPlayerNum, 32);        // 大廳人數
                }
            }
            else
            {
                for (int i = 0; i < m_iGamebaseNum; i++)
                {
                    // Each record read gets a new entry that is appended, so the list holds
                    // exactly m_iGamebaseNum entries only if it started empty, as it does after
                    // construction.
                    CCtGamebaseInfo n = new CCtGamebaseInfo();
                    pStream.Serialize(ref n.iGamebaseIndex, 32);    // 大廳此次LOGIN送出的順序 (後走)
                    pStream.Serialize(ref n.iGamebaseID, 32);       // 大廳ID (先飆)
                    pStream.Serialize(ref n.sGamebaseName, false);  // 大廳名，可為null pointer 20110620
                    pStream.Serialize(ref n.iGamebaseState, 32);    // 大廳人數現況
                    pStream.Serialize(ref n.iPlayerNum, 32);        // 大廳人數
                    m_vGamebaseInfo.Add(n);
                }
            }

            return true;
        }

        public int m_iGamebaseNum;                              // 大廳線上的數量
        public List<CCtGamebaseInfo> m_vGamebaseInfo;           // 線上角色分流 ID 列表
    };

    /// <summary>
    /// 送出網頁需求分流 ID 列表
    /// </summary>
    public class CLgMsgEnterGamebaseRequest : GDsMsg
    {
        public CLgMsgEnterGamebaseRequest()
            : base(2, 9)
        {
            m_iGamebaseID = 0;
            m_Config = new GUtConfiguration();
        }

        public override GDsSerializable MakeNew()
        {
            return new CLgMsgEnterGamebaseRequest();
        }

        public override bool DoSerialize(GDsSerializeStream pStream)
        {
            pStream.EnableGuardByte(false);
            // The gamebase ID comes first, followed by the configuration block, which is handled
            // the same way as the login result's extra data.
            pStream.Serialize(ref m_iGamebaseID, 32);
            if (pStream.WriteMode())
            {
                m_Config.SerializeTo(pStream.GetMemoryStream());
            }
            else
            {
                m_Config.SerializeFrom(pStream.GetMemoryStream());
            }
            return true;
        }

        public int m_iGamebaseID;                                   // 大廳ID
        public GUtConfiguration m_Config;                           // 資料 NULL
    };


    /// <summary>
    /// 请求进入游戏
    /// </summary>
    public class CLgMsgIntoGameWorldRequest : GDsMsg
    {
        public CLgMsgIntoGameWorldRequest()
            : base(2, 25)
        {
            m_iAccountID = 0;
            m_bDefaultPlayer = false;
            m_iCharacterNum = 0;
            m_iServerID = 0;
        }

        public override GDsSerializable MakeNew()
        {
            return new CLgMsgIntoGameWorldRequest();
        }

        public override bool DoSerialize(GDsSerializeStream pStream)
        {
            // Four fields, in order: account ID, default-player flag, character number, server ID.
            // The flag is serialized without a width argument, unlike the integers.
            pStream.EnableGuardByte(false);
            pStream.Serialize(ref this.m_iAccountID, 32);       // 帐号ID
            pStream.Serialize(ref this.m_bDefaultPlayer);       // 角色产生器，true为用离线角色，false为用上线角色
            pStream.Serialize(ref this.m_iCharacterNum, 32);    // 当离线角色时要指定角色编号，没用到，随便填
            pStream.Serialize(ref this.m_iServerID, 32);        // 伺服器ID，已不使用，填0
            return true;
        }

        public int m_iAccountID;                // 帐号ID
        public bool m_bDefaultPlayer;           // 角色产生器，true为用离线角色，false为用上线角色
        public int m_iCharacterNum;             // 当离线角色时要指定角色编号，没用到，随便填
        public int m_iServerID;                 // 伺服器ID
    };

    /// <summary>
    /// 进入游戏需求回传
    /// </summary>
    public class CLgMsgIntoGameWorldResult : GDsMsg
    {
        // 進入遊戲伺服器的結果
        public const int RESULT_OK = 1;         // 可直接進入遊戲
        public const int RESULT_QUERY_INST = 2; // 需要再進入選擇場景
        public const int RESULT_WAITING = 3;    // 需要等待
        public const int ERROR_FREEZETIME = 4;  // 帳號被凍結一段時間
        public const int ERROR_UNKNOW = 5;      // 未知原因

        public CLgMsgIntoGameWorldResult()
            : base(102, 26)
        {
            m_iResult = 0;
            // Defaults to 1 rather than 0, so a result that is built but never filled still
            // reports a wait of 1.
            m_iWaitNumber = 1;
            m_iAccountID = 0;
        }

        public override GDsSerializable MakeNew()
        {
            return new CLgMsgIntoGameWorldResult();
        }

        public override bool DoSerialize(GDsSerializeStream pStream)
        {
            // The order is result code, wait number, account ID. The result code is compared
            // against the RESULT_ and ERROR_ constants above.
            pStream.EnableGuardByte(false);
            pStream.Serialize(ref this.m_iResult, 32);          // 进入游戏伺服器的结果
            pStream.Serialize(ref this.m_iWaitNumber, 32);      // 客户端等待秒数
            pStream.Serialize(ref this.m_iAccountID, 32);       // 帐号ID
            return true;
        }

        public int m_iResult;                   // 进入游戏伺服器的结果
        public int m_iWaitNumber;               // 客户端等待秒数
        public int m_iAccountID;                // 帐号ID
    };
};
