using System;

namespace CymeRel{
/// <summary>
/// Build-time constants for version, edition and folder caps per group.
/// </summary>
public class Versioning{
   private const int LITE_VERSION = 0;
   private const int FULL_VERSION = 1;

   public const bool TESTER = false;
   public const string CURRENT_VERSION = "1.0";
   public const string COPYRIGHT = "Copyright (C) 2005 CymeRel.example. All rights reserved.";
   public static DateTime EXPIRY_DATE = new DateTime(2005,12,31); //expiry date for beta testing, daily
   public const int MAX_NUM_DAILY = 100; //max number of folders for daily
   public const int MAX_NUM_INTRADAY = 50; //max number of folders for intraday
   public const int MAX_NUM_LIVE = 25;  //max number of folders for live
   
   /// <summary>
   /// Edition is fixed at build; anything other than FULL_VERSION counts as lite.
   /// </summary>
   private static int thisVersion = FULL_VERSION;  //set which version the download comes with
   
   public Versioning(){
   }//Versioning
   
   
   public static bool FullVersion{
      get {
      switch(thisVersion){
         case FULL_VERSION:
            return true;
         
         default:
            return false;
        }
      }
   }//FullVersion


   /// <summary>
   /// Sent to the server as "F" for full or "L" for lite.
   /// </summary>
   public static string FullLiteVersion{
     get { 
     switch (thisVersion){
         case FULL_VERSION:
            return "F";
         
         default:
           return "L";
        }
      }
   }//FullLiteVersion
   
 

}//Versioning
}//CymeRel
