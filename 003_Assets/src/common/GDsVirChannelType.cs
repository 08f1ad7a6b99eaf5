namespace GLib.Network {
	//////////////////////////////////////////////////////////////////////////////////
	//
	//	GDsVirChannelType Header
	//
	//	용도  : virtual channel 종류를 식별하는 클래스
	//			GDsConnectionManager의 virtual connection table의 인덱스를 Virtual channel type으로 정한다.
	//			virtual channel type은 inst, conn으로 이루어진다.
	//
	/////////////////////////////////////////////////////////////////////////////////
	public class GDsVirChannelType
	{
		int m_iChannelType ;
		
		///////////////////////////////////////////////////////
		//  Construction/Destruction
		///////////////////////////////////////////////////////
		public GDsVirChannelType(int iConnType, long iConnInst)
		{
			// The type goes in the high 16 bits and the instance in the low 16, so type 1,
			// instance 2 gives 65538. An instance above 0xffff carries into the type bits, and the
			// long is cut to int first.
			m_iChannelType = (iConnType << 16) + (int)iConnInst;
		}

		public GDsVirChannelType(int iConnType, int iConnInst)
		{
			m_iChannelType = ((iConnType) << 16) + (iConnInst) ;
		}
		
		///////////////////////////////////////////////////////
		//  inline function
		///////////////////////////////////////////////////////
		/*	virtual connection table의 type을 구하는 함수
		<설명>
			virtual connection table의 type은 virtual channel type을 16비트 오른쪽으로 쉬프트해서 구한다.
		*/			
		public static int GetConnType(int i)
		{
			// This is an arithmetic shift: 65538 gives 1, and a negative channel type gives a
			// negative result.
			i >>=16;
			return i;
		}
		
		/*	virtual connection table 번호를 구하는 함수
		<설명>
			virtual connection table 번호는 virtual channel type과 0x0000ffff를 and 연산한 값이다.
		*/				
		public static int GetConnInst(int i)
		{
			// 65538 & 0xffff gives 2.
			i &= 0xffff;
			return i;
		}

		/////////////////////////////////////////////////////////////////////////////
		//operation
		/*	virtual channel type을 구하는 함수
		<설명>
			virtual channel type은 virtual connection table type을 왼쪽으로 16비트 쉬프트한 값에 virtual connection table 번호를 더한다.
		*/						
		public int ChannelType()
		{
			return m_iChannelType;
		}
	}
}
