/*
 * Entity constants: entity types span 1 to 255, the eGOE_ IDs run from 30000 to 30003 with
 * eGOE_COUNT after them, and there are two sync levels, 10 and 80.
 */
namespace Zalrivio.Server
{
	// Entity定義

	public static class ESvEntity
	{
		public const int ESV_MIN_ENTITY_TYPE						= 1;
		public const int ESV_MAX_ENTITY_TYPE						= 255;
		public const int eGOE_TYPE									= 30000;
		public const int eGOE_ACCOUNT_ID							= 30001;
		public const int eGOE_REGION_ID								= 30002;
		public const int eGOE_REGION_INST_ID						= 30003;
		public const int eGOE_COUNT									= 30004;
		public const int SYNCOBJECT_PUBLIC_ELEMENT_SYNC_LEVEL		= 10;
		public const int SYNCOBJECT_PROTECT_ELEMENT_SYNC_LEVEL		= 80;
	}

}
