/*
 * Groups contact lists by integer type id and moves them between a binary stream, JSON and other
 * packs; the EContactType overload of GetContactInfoList casts an enum value to that id. All
 * inserts pass through InsertContactInfoList. Difference and FlagDifferent compare packs type by
 * type and leave per-entry work to CContactInfoList.
 */
using System.Collections.Generic;

namespace Game.Contact
{
    public class CContactInfoListPack
    {
        /// <summary>
        /// Keys are type ids. IsEmpty counts keys only, so a pack that holds one empty list is not
        /// empty.
        /// </summary>
        protected Dictionary<int, CContactInfoList> m_PackMap;

        public bool IsEmpty
        {
            get
            {
                return m_PackMap.Count == 0;
            }
        }

        public CContactInfoListPack()
        {
            m_PackMap = new Dictionary<int, CContactInfoList>();
            Clear();
        }

        public CContactInfoListPack(CContactInfoListPack rhs)
        {
            m_PackMap = new Dictionary<int, CContactInfoList>();
            ReplaceBy(rhs);
        }

        /// <summary>
        /// Clears first, so types absent from Pack disappear. Each source list then takes the
        /// new-key branch of InsertContactInfoList and gets its own list object, and a null Pack
        /// leaves this pack empty.
        /// </summary>
        public void ReplaceBy(CContactInfoListPack Pack)
        {
            Clear();

            if (Pack == null)
                return;

            foreach (KeyValuePair<int, CContactInfoList> p in Pack.m_PackMap)
            {
                InsertContactInfoList(p.Value, p.Key);
            }
        }

        public void Clear()
        {
            m_PackMap.Clear();
        }

        /// <summary>
        /// Builds a new pack holding, for each type in this pack, CContactInfoList.Difference
        /// against Pack's list of that type, which is null when Pack lacks the type. Empty
        /// differences are left out, types found only in Pack never appear, and a null Pack yields
        /// a copy of this pack.
        /// </summary>
        public CContactInfoListPack Difference(CContactInfoListPack Pack)
        {
            if (Pack == null)
                return new CContactInfoListPack(this);
            
            CContactInfoListPack diffPack = new CContactInfoListPack();

            foreach (KeyValuePair<int, CContactInfoList> p in m_PackMap)
            {
                int iTypeID = p.Key;
                CContactInfoList thisList = GetContactInfoList(iTypeID);
                CContactInfoList othrList = Pack.GetContactInfoList(iTypeID);
                CContactInfoList diffList = thisList.Difference(othrList);

                if (!diffList.IsEmpty)
                    diffPack.InsertContactInfoList(diffList, iTypeID);
            }

            return diffPack;
        }

        /// <summary>
        /// Flags every entry true when Pack is null or lacks a type. Otherwise the list's own
        /// FlagDifferent compares it with Pack's list of the same type, and types found only in
        /// Pack are ignored.
        /// </summary>
        public void FlagDifferent(CContactInfoListPack Pack)
        {
            if (Pack == null)
            {
                foreach (KeyValuePair<int, CContactInfoList> p in m_PackMap)
                {
                    p.Value.FlagAll(true);
                }
                return;
            }

            foreach (KeyValuePair<int, CContactInfoList> p in m_PackMap)
            {
                if (!Pack.m_PackMap.ContainsKey(p.Key))
                {
                    p.Value.FlagAll(true);
                }
                else
                {
                    p.Value.FlagDifferent(Pack.m_PackMap[p.Key]);
                }
            }
        }

        public void FlagAll(bool bValue)
        {
            foreach (KeyValuePair<int, CContactInfoList> p in m_PackMap)
            {
                p.Value.FlagAll(bValue);
            }
        }

        public void InsertContactInfoList(CContactInfoList ContactInfoList, int iTypeID)
        {
            InsertContactInfoList(ContactInfoList, iTypeID, true);
        }

        /// <summary>
        /// Null lists are ignored. For an existing type, bUpdate true overwrites the stored
        /// object's content through ReplaceBy, keeping the object that others may hold, while false
        /// keeps the old content. A new type stores a new list built from the argument, not the
        /// argument itself.
        /// </summary>
        public void InsertContactInfoList(CContactInfoList ContactInfoList, int iTypeID, bool bUpdate)
        {
            if (ContactInfoList == null)
                return;

            if (m_PackMap.ContainsKey(iTypeID))
            {
                if (bUpdate)
                {
                    CContactInfoList list = m_PackMap[iTypeID];
                    list.ReplaceBy(ContactInfoList);
                    m_PackMap[iTypeID] = list;
                }
            }
            else
            {
                CContactInfoList list = new CContactInfoList(ContactInfoList);
                m_PackMap.Add(iTypeID, list);
            }
        }

        public CContactInfoList GetContactInfoList(CContactSystem.EContactType eType)
        {
            return GetContactInfoList((int)eType);
        }

        /// <summary>
        /// Returns the stored object itself, or null when the type was never inserted; for example,
        /// EContactType.Friend looks up key 1.
        /// </summary>
        public CContactInfoList GetContactInfoList(int iTypeID)
        {
            if (m_PackMap.ContainsKey(iTypeID))
                return m_PackMap[iTypeID];
            return null;
        }

        /// <summary>
        /// Reads a count, then that many pairs of type id and list, inserting each with update, so
        /// a repeated type id overwrites the earlier content. The pack is not cleared first. The
        /// &amp;&amp; chain stops further stream calls after the first failure, and false is
        /// returned.
        /// </summary>
        public bool DoSerialize(GLib.Network.GDsSerializeStream pStream)
        {
            bool bSuccess = true;

            int iListCount = 0;
            pStream.Serialize(ref iListCount, 32);

            for (int iListIndex = 0; iListIndex < iListCount; iListIndex++)
            {
                int iTypeID = 0;
                bSuccess = bSuccess && pStream.Serialize(ref iTypeID, 32);

                CContactInfoList list = new CContactInfoList();
                bSuccess = bSuccess && list.DoSerialize(pStream);
                InsertContactInfoList(list, iTypeID);
            }

            return bSuccess;
        }

        /// <summary>
        /// Writes {"PackData":[{"TypeID":..,"List":..},..],"TypeCount":n}; for example, types 1 and
        /// 4 give two array items and a TypeCount of 2. It returns false only when _data is null.
        /// </summary>
        public bool SerializeToJSON(ref JSONObject _data)
        {
            if (_data == null)
                return false;

            JSONObject jsPackData = new JSONObject();

            foreach (KeyValuePair<int, CContactInfoList> p in m_PackMap)
            {
                JSONObject jsListMapData = new JSONObject();

                CContactInfoList list = p.Value;
                if (list != null)
                {
                    jsListMapData.AddField("TypeID", p.Key);

                    JSONObject jsListData = new JSONObject();
                    list.SerializeToJSON(ref jsListData);
                    jsListMapData.AddField("List", jsListData);    
                }

                jsPackData.Add(jsListMapData);
            }

            int listTypeCount = m_PackMap.Count;

            _data.AddField("PackData", jsPackData);

            _data.AddField("TypeCount", listTypeCount);

            return true;
        }

        /// <summary>
        /// Parses every PackData item into temporary lists before touching the pack, so a list that
        /// fails returns false with the old contents intact. Only then is the pack cleared and the
        /// first TypeCount entries inserted in order, with a later duplicate type replacing an
        /// earlier one.
        /// </summary>
        public bool SerializeFromJSON(JSONObject _data)
        {
            if (_data == null)
                return false;

            GLib.GUtJsSerializeRead rd = new GLib.GUtJsSerializeRead(_data);

            int iListTypeCount = 0;
            rd.Serialize("TypeCount", ref iListTypeCount);

            JSONObject jsPackData = new JSONObject();
            rd.Serialize("PackData", ref jsPackData);

            List<int> lstTypeID = new List<int>();
            List<CContactInfoList> lstList = new List<CContactInfoList>();

            foreach (JSONObject jsMapData in jsPackData.list)
            {
                GLib.GUtJsSerializeRead rdMap = new GLib.GUtJsSerializeRead(jsMapData);

                int iTypeID = 0;
                rdMap.Serialize("TypeID", ref iTypeID);

                JSONObject jsListData = new JSONObject();
                rdMap.Serialize("List", ref jsListData);

                CContactInfoList list = new CContactInfoList();
                if (!list.SerializeFromJSON(ref jsListData)) return false;

                lstTypeID.Add(iTypeID);
                lstList.Add(list);
            }

            Clear();

            for (int iTypeIndex = 0; iTypeIndex < iListTypeCount; iTypeIndex++)
            {
                InsertContactInfoList(lstList[iTypeIndex], lstTypeID[iTypeIndex]);
            }

            return true;
        }

    }
}
