namespace CymeRel { public class ViewTree : ViewCommonElements {} }
