/*
 * Reports this installation to a remote request page and polls that page for status messages.
 * PingHomepage and CheckSystemStatus each build name=value pairs, identifying the install by a
 * truncated Cryption.MD5 of the volume serial for "C". They pass these pairs to SendQuery, which
 * hashes the command and encoding name with a UTC time token and fetches the resulting URL.
 * PingHomepage succeeds at most once per instance, guarded by homepagePinged. CheckSystemStatus
 * keeps the last reply so that only a changed reply is parsed and forwarded to Messaging.
 */
using System;
using VirtualFileSystem;
using DataIO;


namespace CymeRel{
public class SystemStatus{
   /// <summary>
   /// Upper bound on the hashed serial sent as installID; a longer hash keeps only its first 15
   /// characters.
   /// </summary>
   private const int MAX_SERIAL_LEN = 15;
   private const int TIME_OUT = 10000; // 10 seconds in milliseconds.
   
   private const string FAILED = "failed";
   
   public const string COMMAND_PING = "PING";
   public const string COMMAND_GET_STATUS  = "STATUS";
   public const string COMMAND_CHECK_FOR_UPDATES = "UPDATES";
   
   /// <summary>
   /// Prepended to the command and encoding name before hashing, with the time token appended after
   /// them.
   /// </summary>
   private const string PRE_TOKEN = "QL";
   
   private const string RESPONSE_TEXT_MESSAGE_NOW = "TEXT_MESSAGE_NOW";
   private const string RESPONSE_TEXT_MESSAGE_WAITING = "TEXT_MESSAGE_WAITING";
   private const string RESPONSE_UPDATE_AVIALABLE = "UPDATE_AVIALABLE";
   
   SystemConfig systemConfig;
   Messaging messaging;
   long appStartTime;
   bool homepagePinged=false;
   string lastStatusMessage = "";
   bool newMessage = false;
   
   public SystemStatus(SystemConfig systemConfig, Messaging messaging, long appStartTime){
      this.systemConfig = systemConfig;
      this.messaging = messaging;
      this.appStartTime = appStartTime;
   }//SystemStatus
   
   
   public bool HomepagePinged{
      get {return homepagePinged;}
      set { homepagePinged = value;}
   }//HomepagePinged
   
   public string LastStatusMessage{
      get { return lastStatusMessage;}
   }//LastStatusMessage
   
   
   public bool NewMessage{
      get { return newMessage;}
      set { newMessage = value;}
   }//NewMessage

   public string PingHomepage(bool exitApp){
      string result;
      string token = GlobalTime.LocalUCTTimeFormatted();
      string modifiedSerial = Cryption.MD5(Cryption.GetVolumeSerial("C"));
      // Once a ping has succeeded, later calls return this text without contacting the server.
      if (homepagePinged) return "already pinged";
      string[] query  = {"installID=",     //0
                         "version=",       //1
                         "fullLiteVersion=", //2
                         "useProxy=",      //3
                         "exitApp=",       //4
                         "timeUsed=",      //5
                         "numDailySymbols=",//6
                         "numIntradaySymbols=", //7
                         "numLiveSymbols=",     //8
                         "clientDateTime="}; //9

      if (modifiedSerial.Length>MAX_SERIAL_LEN) modifiedSerial = modifiedSerial.Substring(0,MAX_SERIAL_LEN);                  
      query[0]+=modifiedSerial;
      query[1]+=Versioning.CURRENT_VERSION;
      query[2]+= Versioning.FullLiteVersion;
      query[3]+=systemConfig.UseProxy;
      query[4]+=exitApp.ToString();
      // Ticks are 100-nanosecond units, so dividing by 10,000,000 gives seconds; appStartTime is
      // subtracted on the same scale, e.g. 1,200 s now minus 1,100 s at start sends 100.
      query[5]+= ((DateTime.Now.Ticks/10000000) - appStartTime).ToString();
      query[6] +=NewSymbol.NumDailyFolders().ToString();
      query[7] +=NewSymbol.NumIntradayFolders().ToString();
      query[8] +=NewSymbol.NumLiveFolders().ToString();
      query[9] +=token;

      string url = "http://www.cymerel.example/requestinfo.php";
      string command = COMMAND_PING;
      string encodeMethod = "ENC1";
      result =  this.SendQuery(encodeMethod,command,query,url,token);
      // An empty reply counts as failure: the flag stays false so a later call tries again, and
      // the caller gets FAILED.
      if (result!="")homepagePinged = true ; else result = FAILED;
      return result;
   }//PingHomepage
   
   
   public string CheckSystemStatus(string command){
      string response;
      string responseCommand;
      string responseBody;
      string url = "http://www.cymerel.example/requestinfo.php";
      string encodeMethod = "ENC1";
      string token = GlobalTime.LocalUCTTimeFormatted();
      string modifiedSerial = Cryption.MD5(Cryption.GetVolumeSerial("C"));
      string[] query = {"installID=", //0
                        "version=", //1
                        "fullLiteVersion=", //2
                        "clientDateTime="}; //3

      if (modifiedSerial.Length>MAX_SERIAL_LEN) modifiedSerial = modifiedSerial.Substring(0,MAX_SERIAL_LEN);                  
      query[0]+=modifiedSerial;
      query[1]+= Versioning.CURRENT_VERSION;
      query[2]+= Versioning.FullLiteVersion;
      query[3]+=token;
      response =  this.SendQuery(encodeMethod,command,query,url,token);
      // NewMessage is cleared on every call and set only when the reply differs from the previous
      // one, so an identical reply comes back unparsed.
      NewMessage = false;
      if (response==lastStatusMessage) return response;
      NewMessage = true;
      lastStatusMessage = response;
      Response(out responseCommand, out responseBody, response);
      
      // Any other command, including the empty one from a reply without a colon, triggers no
      // Messaging call.
      switch(responseCommand){
        case RESPONSE_TEXT_MESSAGE_NOW:
           messaging.DisplayMessageNow(responseBody);
         break;
        
        case RESPONSE_TEXT_MESSAGE_WAITING:
           messaging.WaitingMessage(responseBody);
        break;
     }
     return response;
   }//CheckSystemStatus

   
   /// <summary>
   /// Splits a reply at its first colon: "TEXT_MESSAGE_NOW:Hi: there" gives command
   /// TEXT_MESSAGE_NOW and body "Hi: there"; without a colon both outputs stay empty.
   /// </summary>
   private void Response(out string responseCommand, out string responseBody, string response){
      responseCommand = "";
      responseBody = "";      
      int index = response.IndexOf(":");
      if (index==-1) return;
      responseCommand = response.Substring(0, index);
      responseBody = response.Substring(index+1, response.Length-index-1);
   }//Response
   
   
   /// <summary>
   /// Builds url?&amp;command=H1&amp;enc=H2 followed by &amp;name=value for each query entry in
   /// order; for ENC1, H1 and H2 are Cryption.MD5 of the prefixed, token-suffixed strings, e.g.
   /// QL+PING+token, while other encoding names are sent unhashed. The reply is trimmed, with the
   /// wait bounded by TIME_OUT milliseconds.
   /// </summary>
   private string SendQuery(string encodeMethod, string command, string[] query, string url, string token){
      string trueEncodeMethod = encodeMethod;
      url+= "?";
      command = PRE_TOKEN + command + token;
      encodeMethod = PRE_TOKEN + encodeMethod + token;
      
      switch(trueEncodeMethod){
        case "ENC1":
            command  = Cryption.MD5(command);
            encodeMethod = Cryption.MD5(encodeMethod);
        break;
      }
      command = "&command=" + command;
      encodeMethod = "&enc=" + encodeMethod;
      url += command + encodeMethod;
      for (int i=0; i<query.Length; i++) url+="&"+query[i];
      return WebIO.RetrieveWebPage(url, TIME_OUT).Trim();
   }//SendQuery

}//SystemStatus
}//CymeRel
