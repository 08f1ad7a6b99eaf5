/*
 * Keeps unique values in sorted order in a SortedDictionary whose key and value are the same
 * object, and lets up to four independent cursors walk it while it is modified. A cursor is a slot
 * index handed out by GetFirst. Each slot holds an offset into m_TempKey, a snapshot array of the
 * keys that is built on first read and dropped when CloseGet releases the last slot. Erase
 * rebuilds the snapshot and shifts open offsets; Insert leaves the snapshot alone. The nested
 * Iterator wraps one slot and releases it on Dispose, Detach or finalization.
 */
using System;
using System.Collections.Generic;

namespace GLib
{
	public class GUtSafeSet<Type> : System.IDisposable
	{
		public class Iterator	: System.IDisposable
		{
			private int m_iKey;
			private GUtSafeSet<Type> m_pSrc;

			public Iterator(GUtSafeSet<Type> pSrc)
			{
				m_pSrc=pSrc;
				m_iKey=-1;
			}

			//[解构函数]
			~Iterator()
			{
				Dispose();
			}

			//[release dynamic resource]
			public void Dispose() 
			{
				if(m_iKey!=-1)
				{
					m_pSrc.CloseGet(m_iKey); m_iKey=-1;
				}
			}

			//[设置属性-关联到源]
			public void Attach(GUtSafeSet<Type> pSrc,bool bClearKey)
			{
				if(bClearKey && m_iKey!=-1)
				{
					m_pSrc.CloseGet(m_iKey); m_iKey=-1;
				}
				m_pSrc=pSrc;
			}

			//[设置属性-解除关联]
			public void Detach()
			{
				if(m_iKey!=-1)
				{
					m_pSrc.CloseGet(m_iKey); m_iKey=-1;
				}
				m_pSrc=null;
			}
			
			//[获取数据-开始取数据( 谨慎使用，迭代器会记录位置，再次Get会从中间开始取数据)]
			public Type GetFirst()
			{
				if(m_iKey!=-1)
				{
					m_pSrc.CloseGet(m_iKey);
				}

				if( m_pSrc!=null)
				{
					return m_pSrc.GetFirst(ref m_iKey);
				}
				return default(Type);
			}

			//[获取数据-继续取数据]
			public Type GetNext(bool bLoop)
			{
				Type ret=m_pSrc.GetNext(m_iKey, bLoop);
				// The source frees the slot itself when a read passes the end, so this flag check
				// stops the wrapper from later releasing a slot that may by then belong to another
				// cursor.
				if(m_iKey!=-1 && !m_pSrc.m_bKeyUsed[m_iKey])
				{
					m_iKey=-1;
				}
				return ret;
			}

			//[判断大小]
			public int Size()
			{ 
				if( m_pSrc!=null)
				{
					return m_pSrc.Size();
				}
				return 0;
			}
		};
		//[最大关键字]
		public const int GUTSAFESET_MAXKEY=4;

		private SortedDictionary<Type,Type>		m_setStorage;
		//[当前枚举器索引]
		private int[] m_pIter;
		//[默认游标使用情况]
		bool[] m_bKeyUsed;
		//[ 临时Set数据存储体 ( 在用于顺序读取数据时,避免脏数据，当再次迭代器开始Get()时将复制一份数组存储)]
		private Type[] m_TempKey;

		//[构造函数]
		public GUtSafeSet()
		{
			m_setStorage=new SortedDictionary<Type,Type>();
			m_pIter =new int[GUTSAFESET_MAXKEY];
			m_bKeyUsed  =new bool[GUTSAFESET_MAXKEY];
			m_TempKey= null;
		}
		//[解构函数]
		~GUtSafeSet()
		{ Dispose(); }
		/// <summary>
		/// [release dynamic resource]Implement IDisposable
		/// </summary>
		public void Dispose()
		{
		}

#region 迭代器GetFirst()/GetNext()使用
		/// <summary>
		/// 获得迭代器的第一个数据项
		/// 注1  使用Set迭代器前一定要调用，取出Set的第一个数据的地址，然后用GetNext取剩下的数据。
		/// </summary>
		public Type GetFirst(ref int key)
		{
			// Takes the lowest free slot; with all four taken, key stays -1 and default(Type) is
			// returned.
			key=-1;
			for(int _i=0;_i<GUTSAFESET_MAXKEY;++_i)
			{
				if(!m_bKeyUsed[_i])
				{
					m_bKeyUsed[_i]=true;
					key=_i;
					break;
				}
			}
			if(key==-1)
			{
				return default(Type);
			}

			// On an empty set the slot stays taken even though no value is returned, so the caller
			// must still call CloseGet.
			if( m_setStorage.Count==0 )
			{
				m_pIter[key]=0;
				return default(Type);
			}
			if(m_TempKey==null)
			{
				m_TempKey=new Type[m_setStorage.Count];
				m_setStorage.Keys.CopyTo(m_TempKey,0);
			}

			m_pIter[key]=0;

			int iOffset=m_pIter[key];
			if(iOffset >= m_TempKey.Length)
			{
				return default(Type);
			}

			Type id=m_TempKey[iOffset];
			m_pIter[key]=m_pIter[key]+1;
			
			return m_setStorage[id];
		}
		/// <summary>
		/// 获得迭代器的下一个数据项，到达尾部时释放游标
		/// </summary>
		public Type GetNext(int key, bool bLoop)
		{
			if(m_setStorage.Count==0)
				return default(Type);
			if(key<0 || key>=GUTSAFESET_MAXKEY || !m_bKeyUsed[key])
			{
				return default(Type);
			}

			if(m_TempKey==null)
			{
				m_TempKey=new Type[m_setStorage.Count];
				m_setStorage.Keys.CopyTo(m_TempKey,0);
			}
			int iOffset=m_pIter[key];

			//已达到尾部
			if(iOffset >=m_TempKey.Length )
			{
				// Reaching the end releases the slot, so an exhausted cursor needs no CloseGet,
				// and later GetNext calls with that key return default(Type).
				CloseGet(key);
				return default(Type);
			}
			
			m_pIter[key]++;

			return m_setStorage[ m_TempKey[iOffset] ];
		}

		/// <summary>
		/// 关闭GET操作并释放游标
		/// </summary>
		public bool CloseGet(int key)
		{
			if(key<0 || key>=GUTSAFESET_MAXKEY || !m_bKeyUsed[key])
			{
				return false;
			}

			m_bKeyUsed[key]=false;

			//自动释放、游标没有被使用、回收缓存
			bool bkeyExist=false;
			for (int _i=0 ; _i<GUTSAFESET_MAXKEY; ++_i)
			{
				if(m_bKeyUsed[_i])
				{
					bkeyExist=true; break;
				}
			}
			// All cursors share the snapshot, so it is dropped only once none is open; the next
			// read copies the keys again.
			if(!bkeyExist)
			{
				m_TempKey=null;
			}
			return true;
		}
#endregion 迭代器GetFirst()/GetNext()使用


		/// <summary>
		/// 删除某个元素
		/// </summary>
		public bool Erase( Type pValue )
		{
			// Returns false only on an empty set; a value that is not present still returns true.
			if( m_setStorage.Count==0)
			{
				return false;
			}

			m_setStorage.Remove(pValue);
			if(m_TempKey!=null)
			{
				int pos= System.Array.IndexOf<Type>(m_TempKey, pValue);
				if (pos >= 0)
				{
					// Example: snapshot [1,2,3] with a cursor at offset 2 (next is 3); erasing 1
					// at position 0 moves the cursor to offset 1, and the rebuilt snapshot [2,3]
					// still yields 3 next.
					for(int _i=0;_i<GUTSAFESET_MAXKEY;++_i)
					{
						if(m_bKeyUsed[_i] && m_pIter[_i]>pos)
							m_pIter[_i]--;
					}
					m_TempKey= null;
					if( m_setStorage.Count>0)
					{
						m_TempKey=new Type[m_setStorage.Count];
						m_setStorage.Keys.CopyTo(m_TempKey, 0);
					}
				}
			}

			return true;
		}

		/// <summary>
		/// 添加一个元素,如果该元素已经存在则不重复添加
		/// </summary>
		public bool Insert( Type pValue)
		{
			// bInsertOk is true when the value is already present, and then nothing is added; the
			// method returns true either way.
			bool bInsertOk = m_setStorage.ContainsKey(pValue);
			if(!bInsertOk)
			{
				m_setStorage.Add(pValue,pValue);
			}

			if(!bInsertOk && m_TempKey!=null)
			{
				int pos=-1;
				pos= System.Array.IndexOf<Type>(m_TempKey, pValue);
				if (pos >= 0)
				{
					for(int _i=0;_i<GUTSAFESET_MAXKEY;++_i)
					{
						if(m_bKeyUsed[_i] &&m_pIter[_i]> pos)
						{
							m_pIter[_i]=m_pIter[_i]+ 1;
						}
					}
				}
			}
			return true;
		}
		/// <summary>
		/// 是否包含元素
		/// </summary>
		public bool IsExist( Type pValue )
		{
			return m_setStorage.ContainsKey(pValue);
		}
		/// <summary>
		/// 返回容器大小
		/// </summary>
		public int Size()
		{
			return m_setStorage.Count;
		}
		//[重置容器]
		public void CleanUp()
		{
			m_setStorage.Clear();

			for (int _i=0 ; _i<GUTSAFESET_MAXKEY; ++_i)
			{
				m_bKeyUsed[_i]=false;
				m_pIter[_i]=0;
			}
			m_TempKey=null;
		}
	};
}//namespace GLib
