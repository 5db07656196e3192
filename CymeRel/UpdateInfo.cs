/*
 * Holds one symbol's progress during an update: name, portfolio, status text, live status and
 * attempt count, starting as Updating..., Not Applicable and 0 attempts.
 */
namespace CymeRel{
public class UpdateInfo{
  public const string STATUS_RETRY = "Failed. Retrying...";
  public const string STATUS_UPDATED = "Updated";
  public const string STATUS_FAILED = "Failed";
  public const string STATUS_UPDATING = "Updating...";
  public const string LIVE_UPDATING_NA = "Not Applicable";
  
  public string symbolName = "";
  public string status = STATUS_UPDATING;
  public string portfolio = "";
  public string liveStatus = LIVE_UPDATING_NA;
  public int attempts = 0;

  public UpdateInfo(){
  }//UpdateInfo

}//UpdateInfo
}//CymeRel
