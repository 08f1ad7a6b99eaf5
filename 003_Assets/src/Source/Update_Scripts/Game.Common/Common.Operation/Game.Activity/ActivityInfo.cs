using System;
using System.Linq;
using System.Collections.Generic;

namespace Game {
	//-------------------------------------------------------
	/// @brief 활동 정보
	/// @details 이벤트, 던전 열림 정보등을 저장하는 Data 클래스
	//-------------------------------------------------------
	public class ActivityInfo : GameTableRow 
	{
		//-------------------------------------------------------
		/// @brief 파라메터 사이즈
		//-------------------------------------------------------
		public static int MAX_PARAMETER_SIZE = 3;

		//-------------------------------------------------------
		/// @brief 활동 식별자
		//-------------------------------------------------------
		public int m_ID;

		//-------------------------------------------------------
		/// @brief 활동 타입
		//-------------------------------------------------------
		public eActivityType m_Type;

		//-------------------------------------------------------
		/// @brief 활동에 필요한 파라메터
		//-------------------------------------------------------
		public List<int> m_Parameters;

		//-------------------------------------------------------
		/// @brief 활동 시간(요일 설정)
		//-------------------------------------------------------
		public List<bool> m_OpeningWeekDays;

		//-------------------------------------------------------
		/// @brief 활동 시간(시간설정, 시간이 시작되는 시간)(yyyyddmmhh)
		//-------------------------------------------------------
		public int m_StartHour;

		//-------------------------------------------------------
		/// @brief 활동 시간(시간설정, 시간이 종료되는 시간)(yyyyddmmhh)
		//-------------------------------------------------------
		public int m_EndHour;

		//!! DEPRECATED 2014년 9월 24일
		public DateTime m_StartTime;

		//!! DEPRECATED 2014년 9월 24일
		public DateTime m_EndTime;

		//-------------------------------------------------------
		/// @brief 뽑기 확률 정보표
		//-------------------------------------------------------
		public GachaEffect	m_GachaEffect;

		/// @brief 생성자
		// -------------------------------------------------------
		public ActivityInfo()
		{
			// Fixed sizes let Serialize write by index without adding.
			m_Parameters	= Enumerable.Repeat(0, MAX_PARAMETER_SIZE).ToList();
			m_OpeningWeekDays 	= Enumerable.Repeat(false, 7).ToList();
		}

		//-------------------------------------------------------
		/// @brief 활동 가능일 체크 검사
		/// @return true : 가능일 설정이 하나라도 있다. 
		//-------------------------------------------------------
		public bool AnyOpeningWeekDay()
		{
			// List<bool>.Find returns the first match, or false when there is none, so this is
			// true only if some day is set.
			return m_OpeningWeekDays.Find(x => true == x);
		}

		//-------------------------------------------------------
		/// @brief 활동 가능일 체크 검사
		/// @return true : Type 이 Gacha 이다
		//-------------------------------------------------------
		public bool IsGachaEffect()
		{
			return m_Type == eActivityType.Gacha ;
		}

		//-------------------------------------------------------
		/// @brief 활동 가능일 체크 검사
		/// @return true : 가능일 설정하였고 그 설정일이랑 매개인수값이 동일할때
		//-------------------------------------------------------
		public bool IsOpeningDay(int i)
		{
			// An index outside 0..Count-1 returns false instead of throwing.
			return i >= 0 && i < m_OpeningWeekDays.Count ? m_OpeningWeekDays[i] : false ;
		}

		//-------------------------------------------------------
		/// @brief Serialize
		//-------------------------------------------------------
		public void Serialize(string[] row)
		{
			// Columns are read in order: ID, type, MAX_PARAMETER_SIZE parameters, weekdays, then
			// two time columns. With 3 parameters the weekday column is 5 and the time columns are
			// 6 and 7.
			int index = -1;

			m_ID = ToInt32 (row, ++index, 0);
			m_Type = (eActivityType)ToInt32 (row, ++index, 0);

			for (int i = 0; i < MAX_PARAMETER_SIZE; ++i) {
				m_Parameters [i] = ToInt32 (row, ++index, 0);
			}

			bool weekday = false;
			string src = (string)row[++index];

			for (int i = 0; i < src.Length; ++i) 
			{
				char c = src [i];
				// Subtracting 48 turns a digit character into its value. For example, "135" sets
				// indices 1, 3 and 5, "7" sets index 0, and any other character is ignored.
				int value = (int)c - 48;
				if (value >= 1 && value < 7) {
					m_OpeningWeekDays [value] = true;
					weekday = true;
				}
				else if (value == 7) {
					m_OpeningWeekDays [0]	  =  true;
					weekday = true;
				}
			}
			
			// Without a valid weekday digit, the next two columns must match "yyyy-MM-dd HH" or
			// ParseExact throws FormatException. m_StartHour and m_EndHour are then left unset.
			if (!weekday) {
				//!! DEPRECATED 2014년 9월 24일
				m_StartTime = DateTime.ParseExact (row [++index], "yyyy-MM-dd HH", null);
				m_EndTime = DateTime.ParseExact (row [++index], "yyyy-MM-dd HH", null);

				GLib.GUtDebug.Print( string.Format("Activity({0}) {1} - {2}", m_ID, m_StartTime.ToString("yyyy-MM-dd HH"), m_EndTime.ToString("yyyy-MM-dd HH")), GLib.DebugLevel.Warning );

			} else {

				m_StartHour = ToInt32 (row, ++index, 0);
				m_EndHour = ToInt32 (row, ++index, 0);

			}
		}
	}

	//-------------------------------------------------------
	/// @brief 랜덤으로 뽑힐 상품군
	//-------------------------------------------------------
	public class GachaEffect : GameTableRow 
	{
		//-------------------------------------------------------
		/// @brief 파라메터 사이즈
		//-------------------------------------------------------
		public static int MAX_EFFECT_SIZE = 2;

		//-------------------------------------------------------
		/// @brief 뽑기 셋트타입 식별자
		//-------------------------------------------------------
		public int					m_GachaSetID;

		//-------------------------------------------------------
		/// @brief 효과 리스트
		//-------------------------------------------------------
		public List<Data> 			m_Effects;

		//-------------------------------------------------------
		/// @brief 서버에 응답받은 뽑기 확률
		//-------------------------------------------------------
		public int					m_Weight;

		//-------------------------------------------------------
		/// @brief 최대 레벨 값
		//-------------------------------------------------------
		public int					m_MaxLv = 1;

		//-------------------------------------------------------
		/// @brief 최소 레벨 값
		//-------------------------------------------------------
		public int					m_MinLv = 1;
		/// @brief 생성자
		// -------------------------------------------------------
		public GachaEffect()
		{
			m_Effects = new List<Data> ();
		}

		//-------------------------------------------------------
		/// @brief Serialize
		//-------------------------------------------------------
		public void Serialize(string[] row)
		{
			// Columns: set ID, MAX_EFFECT_SIZE (type, value) pairs, weight, min level, max level.
			// With 2 effects that is 0, 1–4, 5, 6, 7.
			int index = -1 ;

			m_GachaSetID = ToInt32( row, ++index, 0 );
			for( int i = 0; i< MAX_EFFECT_SIZE; ++ i )
			{
				Data eff = new Data();

				eff.m_Type = (eGachaEffectType)ToInt32( row, ++index, 0);
				eff.m_Value = ToInt32( row, ++index, 0);
				// Appends without clearing, so calling Serialize twice on one object doubles
				// m_Effects.
				m_Effects.Add( eff );
			}

			m_Weight = ToInt32( row, ++index, 0);
			m_MinLv = ToInt32( row, ++index, 0);
			m_MaxLv = ToInt32( row, ++index, 0);
		}



		//-------------------------------------------------------
		/// @brief 뽑기 효과 값
		//-------------------------------------------------------
		public class Data
		{
			//-------------------------------------------------------
			/// @brief 뽑기 효과 우선순위
			//-------------------------------------------------------
			public eGachaEffectType m_Type = eGachaEffectType.Num ;

			//-------------------------------------------------------
			/// @brief 뽑기 효과 값
			//-------------------------------------------------------
			public int				m_Value;
		}
	}

}
