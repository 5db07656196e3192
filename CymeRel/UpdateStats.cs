/*
 * Holds a fixed array of UpdateInfo records, one per item and each created up front so no slot is
 * null, plus an Index cursor the caller sets and reads.
 */
using System;

namespace CymeRel{
	public class UpdateStats {
      private UpdateInfo[] updateInfos;
      private int index=0;
      private int numItems=0;

		public UpdateStats(int numItems) {
         this.numItems = numItems;
         this.updateInfos = new UpdateInfo[numItems];
         for (int i=0; i<numItems; i++) {updateInfos[i] = new UpdateInfo();}
		}//UpdateStats
		
		
		public int Index{
		   get{return index;}
		   set{index=value;}
		}//Index
		
		public UpdateInfo[] UpdateInfos{
		   get{return updateInfos;}
		}//UpdateInfos

      public int NumItems{
         get {return numItems;}
      }//NumItems
	}//UpdateStats
}
