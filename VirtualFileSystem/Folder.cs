using System;
using System.Collections;
using System.Windows.Forms;
using DataIO;

namespace VirtualFileSystem
{
    /// <summary>
    /// Virtual File System's Folder.
    /// The class handles the data for the file system as well as navigation functions.
    /// </summary>
    public class Folder
    {
        /// <summary>
        /// This is a shared read cursor over the loaded lines, used as the index into the data.
        /// Load resets it to zero, and it is shared by every Folder instance.
        /// </summary>
        private static int currentLine = 0;
        /// <summary>
        /// Keys are lower-cased full virtual names, shared across all trees, so two trees with the
        /// same root name share keys.
        /// </summary>
        private static Hashtable foldersHashTable = new Hashtable();

        private const string V_FOLDER_NAME = "[V_FOLDER_NAME=";
        private const string P_FOLDER_NAME = "[P_FOLDER_NAME=";
        private const string P_FOLDER_PATH = "[P_FOLDER_PATH=";
        private const string FOLDER_LABEL = "[FOLDER_LABEL=";
        private const string FOLDER_TYPE = "[FOLDER_TYPE=";
        private const string FOLDER_SCHEDULE = "[FOLDER_SCHEDULE=";
        private const string FOLDER_UPDATE_OPTIONS = "[FOLDER_UPDATE_OPTIONS=";
        private const string FOLDER_FORMAT = "[FOLDER_FORMAT=";
        private const string FOLDER_COUNT = "[FOLDER_COUNT=";
        private const string FOLDER_ALERT = "[FOLDER_ALERT=";
        private const string FOLDER_RECYCLE = "[FOLDER_RECYCLE=";
        private const string FOLDER_SYNCHRONIZE = "[FOLDER_SYNCHRONIZE=";
        private const string FOLDER_INFO = "[FOLDER_INFO=";
        private const string FOLDER_SORT = "[FOLDER_SORT=";
        private const string CLOSE = "]";

        public const string TYPE_FOLDER = "FOLDER";
        public const string TYPE_FILE = "FILE";
        public const string TYPE_PORTFOLIO_HOLDER = "PORTFOLIO_HOLDER";
        public const string TYPE_PORTFOLIO = "PORTFOLIO";
        public const string TYPE_SYMBOL = "SYMBOL";
        public const string TYPE_ROOT = "ROOT";
        public const string PATH_SPERATOR = "\\";
        
        //interface begins: properties and methods

        /// <summary>
        /// The backdoor to see the folder edit dialog.
        /// </summary>
        public static FolderEdit folderEdit = null;

        public static Navigate navigate;
        private string virtualFolderName = "";
        private string virtualFolderPath = "";
        private string physicalFolderName = "";
        private string physicalFolderPath = "";
        private string folderLabel = "";
        private string folderType = TYPE_FOLDER;
        private string folderFormat = "";
        private string folderSchedule = "";
        private string folderUpdateOptions = "";
        private string folderRecycle = "";
        private string folderAlert = "";
        private string folderSynchronize = "";
        private string folderInfo = "";
        private string folderSort = "";

        /// <summary>
        /// temporary variable used during dragging for sorting data
        /// </summary>
        public object folderSortTemp = "";

        /// <summary>
        /// parent folder
        /// </summary>
        public Folder folderParent = null;
        /// <summary>
        /// child subfolders
        /// </summary>
        public readonly ArrayList subFolders = new ArrayList();
        private string[] offsetStr = null;

        /// <summary>
        /// Constructor to create root folder.
        /// 
        /// No parent, No subfolder
        /// </summary>
        /// <param name="folderEdit_">pointer to the folder edit dialog</param> 
        /// <param name="virtualFolderName">label given to folder by the user</param>
        /// <param name="physicalFolderName">name of folder</param>
        /// <param name="folderLabel">colour tag given for categorizing folder</param>
        /// <param name="folderType">meta info on what is stored in the folder</param>
        /// <param name="folderFormat">internal application meta info</param>
        /// <returns>a new folder</returns> 
        public Folder(FolderEdit folderEdit_, string virtualFolderName, string physicalFolderName, string folderLabel, string folderType, string folderFormat)
        {
            // This sets the static dialog reference that every folder sees.
            folderEdit = folderEdit_;
            this.folderType = folderType;
            this.folderFormat = folderFormat;
            this.virtualFolderName = virtualFolderName;
            this.virtualFolderPath = "";
            this.physicalFolderName = physicalFolderName;
            this.folderLabel = folderLabel;
            this.physicalFolderPath = "";
            this.folderSchedule = "";
            this.folderAlert = "";
            this.folderRecycle = "";
            this.folderSynchronize = "";
            this.folderInfo = "";
            this.folderSort = "";
            folderParent = null;
            // The root has an empty path, so its key is its own lower-cased name.
            AddHash(FullVirtualFolderName, this);
        }

        /// <summary>       
        /// Constructor without parameter.
        /// </summary>
        protected Folder()
        {

        }

        /// <summary>
        /// Constructor to create folder under the given parent.
        /// 
        /// No subfolder
        /// </summary>
        /// <param name="virtualFolderName">label given to folder by the user</param>
        /// <param name="physicalFolderName">name of folder</param>
        /// <param name="folderLabel">colour tag given for categorizing folder</param>
        /// <param name="folderType">meta info on what is stored in the folder</param>
        /// <param name="folderFormat">internal application meta info</param>
        /// <param name="folderSchedule">meta info on when to update the folder </param>
        /// <param name="folderUpdateOptions">meta info on how to update the folder data next time</param>
        /// <param name="folderAlert">meta info on whether the folder is gamma or ignore</param>
        /// <returns>a new folder</returns> 
        private Folder(string virtualFolderName, string physicalFolderName, string physicalFolderPath, string folderLabel, string folderType, string folderFormat, 
            string folderSchedule, string folderUpdateOptions, string folderAlert, string folderRecycle, string folderSynchronize, string folderInfo, string folderSort, 
            Folder folderParent)
        {
            this.folderSort = folderSort;
            this.folderType = folderType;
            this.folderInfo = folderInfo;
            this.folderFormat = folderFormat;
            this.folderParent = folderParent;
            this.folderSchedule = folderSchedule;
            this.folderAlert = folderAlert;
            this.folderRecycle = folderRecycle;
            this.folderSynchronize = folderSynchronize;
            this.folderUpdateOptions = folderUpdateOptions;
            this.virtualFolderName = virtualFolderName;
            // The parent is assigned above, before the path is computed, because the path is
            // derived from the parent chain.
            this.virtualFolderPath = GetVirtualFolderPath();
            this.physicalFolderName = physicalFolderName;
            this.physicalFolderPath = physicalFolderPath;
            this.folderLabel = folderLabel;
            AddHash(FullVirtualFolderName, this);
        }

        /// <summary>
        /// Get the virtual name of the folder.
        /// 
        /// Each folder has a virtual folder name(virtual folder path)
        /// </summary>
        /// <returns>string FolderName of the folder</returns>    
        public string VirtualFolderName
        {
            get
            {
                return virtualFolderName;
            }

        }

        /// <summary>
        /// Get the virtual path of the folder.
        /// 
        /// Each folder has a virtual folder path
        /// </summary>
        /// <returns>string FolderPath of the folder</returns>    
        public string VirtualFolderPath
        {
            get
            {
                return virtualFolderPath;
            }

        }

        /// <summary>
        /// Get the label of the physical name of the folder.
        /// 
        /// Each folder has a physical folder name(physical folder path).
        /// </summary>
        /// <returns>string PhysicalFolderName of the folder</returns>    
        public string PhysicalFolderName
        {
            set
            {
                physicalFolderName = value;

            }
            get
            {
                return physicalFolderName;
            }

        }

        /// <summary>
        /// Get the label of the physical path of the folder.
        /// </summary>
        public string PhysicalFolderPath
        {
            set
            {
                physicalFolderPath = value;

            }
            get
            {
                return physicalFolderPath;
            }

        }

        /// <summary>
        /// Get the label of the folder.
        /// 
        /// Each folder has a label which is the colour of the folder
        /// </summary>
        /// <returns>string FolderLabel of the folder</returns>    
        public string FolderLabel
        {
            set
            {
                folderLabel = value;

            }
            get
            {
                return folderLabel;
            }

        }

        /// <summary>
        /// Get the label of the folder.
        /// 
        /// Each folder has a label which is the type of content in the folder
        /// </summary>
        /// <returns>string FolderLabel of the folder</returns>    
        public string FolderType
        {
            set
            {
                folderType = value;

            }
            get
            {
                return folderType;
            }

        }

        /// <summary>
        /// Get the format of the folder.
        /// 
        /// Each folder has a label which is the type of content in the folder
        /// </summary>
        /// <returns>string FolderFormat of the folder</returns>     
        public string FolderFormat
        {

            set
            {
                folderFormat = value;

            }
            get
            {
                return folderFormat;
            }

        }

        /// <summary>
        /// Folder schedule update
        /// </summary>       
        public string FolderSchedule
        {
            get
            {
                return folderSchedule;
            }
            set
            {
                folderSchedule = value;

            }

        }

        /// <summary>
        /// Folder update options next time
        /// </summary>       
        public string FolderUpdateOptions
        {
            set
            {
                folderUpdateOptions = value;

            }
            get
            {
                return folderUpdateOptions;
            }

        }

        /// <summary>
        /// Folder Recycle status
        /// </summary>       
        public string FolderRecycle
        {
            set
            {
                folderRecycle = value;

            }
            get
            {
                return folderRecycle;
            }

        }

        /// <summary>
        /// Folder Alert status, white,safe(gamma),ignore
        /// </summary>       
        public string FolderAlert
        {
            set
            {
                folderAlert = value;

            }
            get
            {
                return folderAlert;
            }

        }

        /// <summary>
        /// Folder Synchronize status
        /// </summary>       
        public string FolderSynchronize
        {
            set
            {
                folderSynchronize = value;

            }
            get
            {
                return folderSynchronize;
            }

        }

        /// <summary>
        /// Folder Info status
        /// </summary>       
        public string FolderInfo
        {
            set
            {
                folderInfo = value;

            }
            get
            {
                return folderInfo;
            }

        }

        /// <summary>
        /// Folder Sort status
        /// </summary>       
        public string FolderSort
        {
            set
            {
                folderSort = value;

            }
            get
            {
                return folderSort;
            }

        }

        /// <summary>
        /// Get the Physical folder location.
        /// 
        /// </summary>
        /// <returns>string Physical folder location</returns>    
        public string FullPhysicalFolderName
        {
            get
            {
                // The separator is skipped when the path is empty, so "" + "x" gives "x" rather
                // than "\x".
                if (physicalFolderPath == "") return physicalFolderName;
                else return physicalFolderPath + PATH_SPERATOR + physicalFolderName;
            }

        }


        /// <summary>
        /// Bad name, get the full path name for file management.
        /// 
        /// </summary>
        /// <returns>FullVirtualFolderName, Absolute Path of folder</returns>      
        public string FullVirtualFolderName
        {
            get
            {
                // The root has an empty path, so its full name is just its own name, for example
                // "Root". A child of it is "Root\Child".
                if (virtualFolderPath == "") return virtualFolderName;
                else return virtualFolderPath + PATH_SPERATOR + virtualFolderName;
            }

        }

        /// <summary>
        /// Shallow copy.
        /// </summary>  
        /// <returns>a new folder which is a shallow copy</returns> 
        public Folder ShallowCopy()
        {
            // The memberwise copy shares the same subFolders list and parent as this folder, and
            // the copy is not added to the lookup table.
            return (Folder)this.MemberwiseClone();
        }

        /// <summary>
        /// Deep copy, the folder and its children.
        /// </summary>  
        /// <returns>a new folder in its entirety and is a deep copy</returns> 
        public Folder DeepCopy()
        {
            Folder dummy;
            Folder newFolder;

            // The dummy is built with the parameterless constructor and never registered. It is
            // named after this folder's parent, so the copy and its children get this branch's
            // full names; their hash keys collide with the source's, so the source keeps those
            // entries.
            dummy = new Folder();
            dummy.virtualFolderName = folderParent == null ? "" : folderParent.FullVirtualFolderName;
            dummy.AddBranch(this);
            newFolder = (Folder)dummy.subFolders[0];

            return newFolder;

        }


        /// <summary>
        /// Rename the virtual folder name.
        /// </summary>
        /// <param name="newVirtualFolderName">new virtual folder name</param>  
        public void RenameVirtualFolderName(string newVirtualFolderName)
        {
            // The old key must be removed before the name changes, because the key is derived from
            // the name. Removing it afterwards would leave a stale entry.
            RemoveHash(FullVirtualFolderName);

            virtualFolderName = newVirtualFolderName;
            AddHash(FullVirtualFolderName, this);

            // Every descendant's stored path embeds this name, so each one is rehashed under its
            // new full name.
            UpdateVirtualPathName(subFolders);
        }

        /// <summary>
        /// Change the physical folder path. Probably when user has moved files.
        /// </summary>
        /// <param name="newPhysicalFolderPath">new physical folder path</param>  
        public void RenamePhysicalFolderPath(string newPhysicalFolderPath)
        {
            // Only folders that already have a non-empty physical path are changed. A folder with
            // an empty path does not update itself and does not pass the change on to its
            // children.
            if (this.physicalFolderPath != "")
            {
                physicalFolderPath = newPhysicalFolderPath;
                // Every descendant receives the same new path, not a path extended by each
                // parent's name.
                for (int count = 0; count < subFolders.Count; count++) ((Folder)subFolders[count]).RenamePhysicalFolderPath(newPhysicalFolderPath);
            }

        }

        /// <summary>
        /// This is a very sketchy function to help with reconciling.
        /// 
        /// Duplicate virtual folder will be under a different physical name or the same,
        /// how do we detect physical duplicates
        /// </summary>  
        /// <param name="root">root folder</param>
        /// <param name="folder">folder which may be duplicate</param>
        /// <returns>number of duplicates</returns>  
        public static int DuplicateFullPhysicalFolderName(Folder root, Folder folder)
        {
            var count = 0;
            // A folder counts as a duplicate when its physical location matches but its virtual
            // full name differs, so the folder never matches itself.
            if ((folder.FullPhysicalFolderName == root.FullPhysicalFolderName) && (folder.FullVirtualFolderName != root.FullVirtualFolderName)) count++;

            for (int index = 0; index < root.subFolders.Count; index++) count += DuplicateFullPhysicalFolderName((Folder)root.subFolders[index], folder);

            return count;
        }


        /// <summary>
        /// Update the path name for quick reference lookup.
        /// </summary>
        /// <param name="subFolders">children of the folder</param> 
        private void UpdateVirtualPathName(ArrayList subFolders)
        {
            if (subFolders == null) return;

            for (int count = 0; count < subFolders.Count; count++)
            {
                // The old key is removed first, while the stored path still holds the old value.
                RemoveHash(((Folder)subFolders[count]).FullVirtualFolderName);

                ((Folder)subFolders[count]).virtualFolderPath = ((Folder)subFolders[count]).GetVirtualFolderPath();
                AddHash(((Folder)subFolders[count]).FullVirtualFolderName, ((Folder)subFolders[count]));

                ((Folder)subFolders[count]).UpdateVirtualPathName(((Folder)subFolders[count]).subFolders);

            }

        }

        /// <summary>
        /// Get the FolderPath of this folder.
        /// </summary>
        /// <returns>a FolderPath string for the stated folder, updated on the fly</returns>  
        private string GetVirtualFolderPath()
        {
            var currentParent = folderParent;
            var folderPath = "";

            while (currentParent != null)
            {
                // Ancestor names are prepended, and a separator goes only between ancestors. The
                // root's name is therefore the first segment, with no leading separator. For a
                // parent chain of Root, A and B, the path for a child of B is "Root\A\B".
                folderPath = currentParent.virtualFolderName + folderPath;
                currentParent = currentParent.folderParent;
                if (currentParent != null) folderPath = PATH_SPERATOR + folderPath;
            }

            return folderPath;
        }

        /// <summary>
        /// Add a subfolder to this folder.
        /// </summary>  
        /// <param name="virtualFolderName">label given to folder by the user</param>
        /// <param name="physicalFolderName">name of folder</param>
        /// <param name="folderLabel">colour tag given for categorizing folder</param>
        /// <param name="folderType">meta info on what is stored in the folder</param>
        /// <param name="folderFormat">internal application meta info</param>
        /// <param name="folderSchedule">meta info on when to update the folder </param>
        /// <param name="folderUpdateOptions">meta info on how to update the folder data next time</param>
        /// <param name="folderAlert">meta info on whether the folder is gamma or ignore</param>
        /// <returns>a new subfolder</returns> 
        public Folder AddSubFolder(string virtualFolderName, string physicalFolderName, string physicalFolderPath, string folderLabel, string folderType, string folderFormat,
            string folderSchedule, string folderUpdateOptions, string folderAlert, string folderRecycle, string folderSynchronize, string folderInfo, string folderSort)
          
        {


            var added = new Folder(virtualFolderName, physicalFolderName, physicalFolderPath, folderLabel, folderType, folderFormat, folderSchedule, folderUpdateOptions, folderAlert, 
                folderRecycle,folderSynchronize, folderInfo, folderSort,
                this);

            subFolders.Add(added);

            // The constructor has already registered this key, so this second add is swallowed as
            // a duplicate.
            if (added.FullVirtualFolderName!="") AddHash(added.FullVirtualFolderName, added);

            return added;
        }

        /// <summary>
        /// Add a whole folder as subfolder to this folder.
        /// </summary>  
        /// <param name="subFolder">new subfolder</param>
        /// <returns>a new subfolder</returns> 
        public Folder AddSubFolder(Folder subFolder)
        {
            return AddSubFolder(subFolder.virtualFolderName, subFolder.PhysicalFolderName, subFolder.PhysicalFolderPath, subFolder.FolderLabel, subFolder.FolderType, subFolder.FolderFormat,
                subFolder.FolderSchedule, subFolder.FolderUpdateOptions, subFolder.FolderAlert, subFolder.FolderRecycle, subFolder.FolderSynchronize, subFolder.FolderInfo, subFolder.FolderSort);

        }

        /// <summary>
        /// Add a whole folder and all its children as subfolder to this folder.
        /// </summary>  
        /// <param name="subFolder">new subfolder</param>
        /// <returns>a new subfolder</returns> 
        public Folder AddBranch(Folder subFolder)
        {
            Folder root = AddSubFolder(subFolder);

            // Children are copied in order after their parent is added, so each child's path is
            // computed from the copied parent.
            for (int i = 0; i < subFolder.subFolders.Count; i++) root.AddBranch((Folder)subFolder.subFolders[i]);

            return root;
        }

        /// <summary>
        /// Remove the subfolder from the folder.
        /// </summary>  
        /// <param name="subFolder">old subfolder</param>
        public void RemoveSubFolder(Folder subFolder)
        {
            // The folder's own key and the keys of its descendants are removed, so no lookup finds
            // a detached folder.
            RemoveHash(subFolder.FullVirtualFolderName);
            string descendants = subFolder.FullVirtualFolderName.ToLower() + PATH_SPERATOR;
            foreach (string key in new ArrayList(foldersHashTable.Keys))
                if (key.StartsWith(descendants)) foldersHashTable.Remove(key);

            Folder parentFolder = subFolder.folderParent;
            // The folder is removed from its own parent's list, which may not be this folder's
            // list.
            parentFolder.subFolders.Remove(subFolder);
        }

        // hash -> FullFolderName(root\folder1),folder
        /// <summary>
        /// Return the hashtable
        /// </summary>  
        /// <param name="fullVirtualFolderName">full virtualfolder name of the folder</param>
        /// <returns>folder that match the given full virtualfolder name</returns>    
        public static Folder GetHash(string fullVirtualFolderName)
        {
            // Keys are stored in lower case, so lookup is case-insensitive. A full name that
            // differs only in case maps to the same entry.
            return (Folder)foldersHashTable[fullVirtualFolderName.ToLower()];
        }

        /// <summary>
        /// Add the folder to the hashtable to enable faster lookup
        /// </summary>
        /// <param name="fullVirtualFolderName">full virtual folder name of the folder</param>
        /// <param name="folder">folder to add to hash</param>
        public void AddHash(string fullVirtualFolderName, Folder folder)
        {
            try
            {
                // Adding a key that is already present throws, and the exception is swallowed. The
                // first folder registered under a name keeps the entry, and a later folder with
                // the same full name is not findable.
                foldersHashTable.Add(fullVirtualFolderName.ToLower(), folder);
            }
            catch { }

        }
        /// <summary>
        /// Remove the folder to the hashtable
        /// </summary>
        /// <param name="fullVirtualFolderName">full virtual folder name of the folder</param>
        public void RemoveHash(string fullVirtualFolderName)
        {
            try
            {
                // Hashtable.Remove on a missing key does nothing. A null name makes ToLower throw,
                // and that exception is swallowed.
                foldersHashTable.Remove(fullVirtualFolderName.ToLower());
            }
            catch { }
        }

        /// <summary>
        /// Populate the sub folder data.
        /// </summary>
        /// <param name="data">source of the data</param> 
        /// <param name="folder">marks the current sub folder</param>
        /// <param name="parent">marks the parent folder</param>
        private int SetSubFolderData(ref string[] data, ref Folder folder, ref Folder parent)
        {

            string strCount;
            int count = 0;

            folder.virtualFolderName = FolderSubString(data[Folder.currentLine], V_FOLDER_NAME);
            folder.physicalFolderName = FolderSubString(data[Folder.currentLine], P_FOLDER_NAME);
            folder.physicalFolderPath = FolderSubString(data[Folder.currentLine], P_FOLDER_PATH);
            folder.folderLabel = FolderSubString(data[Folder.currentLine], FOLDER_LABEL);
            strCount = FolderSubString(data[Folder.currentLine], FOLDER_COUNT);
            // A missing or non-numeric count becomes zero, so the line is treated as a leaf.
            try { count = System.Convert.ToInt32(strCount); } catch { count = 0; }
            folder.folderType = FolderSubString(data[Folder.currentLine], FOLDER_TYPE);
            folder.folderFormat = FolderSubString(data[Folder.currentLine], FOLDER_FORMAT);
            folder.folderSchedule = FolderSubString(data[Folder.currentLine], FOLDER_SCHEDULE);
            folder.folderUpdateOptions = FolderSubString(data[Folder.currentLine], FOLDER_UPDATE_OPTIONS);
            folder.folderAlert = FolderSubString(data[Folder.currentLine], FOLDER_ALERT);
            folder.folderRecycle = FolderSubString(data[Folder.currentLine], FOLDER_RECYCLE);
            folder.folderSynchronize = FolderSubString(data[Folder.currentLine], FOLDER_SYNCHRONIZE);
            folder.folderInfo = FolderSubString(data[Folder.currentLine], FOLDER_INFO);
            folder.folderSort = FolderSubString(data[Folder.currentLine], FOLDER_SORT);

            // The placeholder key the child was first registered under, its parent's name and a
            // separator, is removed.
            RemoveHash(folder.virtualFolderPath + PATH_SPERATOR);
            folder.folderParent = parent;
            // The path is computed only after the parent is set, because GetVirtualFolderPath
            // walks the parent chain.
            folder.virtualFolderPath = folder.GetVirtualFolderPath();

            AddHash(folder.FullVirtualFolderName, folder);

            // Children are read only when another non-empty line follows this one, and they stop
            // where the lines run out, so a cut-off file leaves fewer children than its count.
            if ((Folder.currentLine + 1 < data.Length) && (data[Folder.currentLine + 1] != ""))
            {
                for (int i = 0; i < count && Folder.currentLine + 1 < data.Length; i++)
                {
                    // The shared static cursor advances before each child, so lines are consumed
                    // in the parent-before-children order that GetSubFolderData writes. For
                    // example, root with count 2, then A with count 1, then A1, then B.
                    Folder.currentLine++;
                    // The child starts with empty fields and is filled by the recursive call. The
                    // empty full name is never hashed by AddSubFolder, but the constructor still
                    // hashes the path under the parent; the recursive call removes that
                    // placeholder entry.
                    folder.AddSubFolder("", "", "", "", "", "", "", "", "", "", "", "", "");

                    // Subfolders were cleared for the root and are new for each child, so index i
                    // is the child just added.
                    Folder childFolder = (Folder)folder.subFolders[i];
                    SetSubFolderData(ref data, ref childFolder, ref folder);

                }
            }

            return count;

        }

        /// <summary>
        /// Extract the value following a particular identifier.
        /// </summary>
        /// <param name="s">where the search will be conducted</param>
        /// <param name="identifier">which string</param>
        /// <returns>the value up to the closing bracket, or an empty string if not found</returns>    
        private string FolderSubString(string s, string identifier)
        {
            int start;
            int end;

            // This is a plain substring search, so the tag must not appear inside an earlier value
            // on the same line.
            start = s.IndexOf(identifier);
            if (start < 0) return "";
            else
            {
                // This looks for the first closing bracket after the tag, so a value that contains
                // "]" is cut short. If no bracket follows, the length becomes negative and
                // Substring throws.
                end = s.IndexOf(CLOSE, start);
                return s.Substring(start + identifier.Length, end - start - identifier.Length);
            }

        }

        /// <summary>
        /// Create the folder data from a file.
        /// </summary>
        /// <param name="filename">file which to store folder data</param>
        /// <returns>true for sucessful loading</returns> 
        public bool Load(string filename)
        {
            Folder root = this;
            Folder parent = null;
            currentLine = 0;
            String[] folderData = FileTextIO.LoadEncrypt(filename);
            // A null result from the loader means the file could not be read; returning here
            // leaves the existing tree and its subfolders untouched.
            if (folderData == null) return false;

            // Subfolders are cleared before parsing because SetSubFolderData appends children by
            // index; any leftover child would shift the index used to fetch each new child. Their
            // entries leave the lookup table first.
            foreach (Folder subFolder in new ArrayList(subFolders)) RemoveSubFolder(subFolder);
            Clear();
            int defaultCount = SetSubFolderData(ref folderData, ref root, ref parent);


            // The count read from the first line must equal the children actually built. When the
            // next line is missing or empty, no children are read, the count stays above zero and
            // loading reports failure.
            if (defaultCount != subFolders.Count) return false;

            return true;
        }

        /// <summary>
        /// Write the folder data to a file, in the form Load reads.
        /// </summary>
        /// <param name="filename">file which to store folder data</param>
        public void Save(string filename)
        {
            int index = 0;
            Folder root = this;
            string[] folderData = new string[CountFolders()];
            offsetStr = new string[Depth() + 1];
            for (int i = 0; i < offsetStr.Length; i++)
                offsetStr[i] = new string(' ', 2 * i);
            GetSubFolderData(ref folderData, ref index, ref root, 0);
            FileTextIO.SaveEncrypt(filename, ref folderData);
        }

        /// <summary>
        /// The number of folders in this subtree, this one included.
        /// </summary>
        private int CountFolders()
        {
            int n = 1;
            foreach (Folder f in subFolders) n += f.CountFolders();
            return n;
        }

        /// <summary>
        /// The number of levels below this folder.
        /// </summary>
        private int Depth()
        {
            int depth = 0;
            foreach (Folder f in subFolders) depth = Math.Max(depth, f.Depth() + 1);
            return depth;
        }

        /// <summary>
        /// Write the folder data lines into the array, parent before children.
        /// </summary>
        private void GetSubFolderData(ref string[] data, ref int index, ref Folder folder, int offset)
        {
            int count;
            Folder childFolder;
            string line;

            count = 0;

            // offsetStr must already hold one entry per depth, because offset grows by one per
            // level and indexes it directly.
            line = offsetStr[offset] + V_FOLDER_NAME + folder.virtualFolderName + CLOSE;
            line = line + P_FOLDER_NAME + folder.physicalFolderName + CLOSE;
            line = line + P_FOLDER_PATH + folder.physicalFolderPath + CLOSE;
            line = line + FOLDER_LABEL + folder.folderLabel + CLOSE;
            // The count written here is what Load reads back to decide how many following lines
            // belong to this folder.
            line = line + FOLDER_COUNT + folder.subFolders.Count + CLOSE;
            line = line + FOLDER_TYPE + folder.folderType + CLOSE;
            line = line + FOLDER_SCHEDULE + folder.folderSchedule + CLOSE;
            line = line + FOLDER_FORMAT + folder.folderFormat + CLOSE;
            line = line + FOLDER_UPDATE_OPTIONS + folder.folderUpdateOptions + CLOSE;
            line = line + FOLDER_ALERT + folder.folderAlert + CLOSE;
            line = line + FOLDER_RECYCLE + folder.folderRecycle + CLOSE;
            line = line + FOLDER_SYNCHRONIZE + folder.folderSynchronize + CLOSE;
            line = line + FOLDER_INFO + folder.folderInfo + CLOSE;
            line = line + FOLDER_SORT + folder.folderSort + CLOSE;

            // The data array must hold at least one slot per folder in this subtree, counting from
            // index.
            data[index] = line;
            index++;

            for (count = 0; count < folder.subFolders.Count; count++)
            {
                childFolder = (Folder)folder.subFolders[count];
                GetSubFolderData(ref data, ref index, ref childFolder, offset + 1);
            }
        }


        /// <summary>
        /// Determines if all children are leaves.
        /// </summary>
        /// <returns>true if the folder includes all leaf folders</returns>    
        public bool AllChildrenIsLeafs()
        {
            foreach (Folder f in subFolders)
            {
                if (f.subFolders.Count > 0) return false;
            }

            return true;

        }

        /// <summary>
        /// Determins if there is any child.
        /// </summary>
        /// <returns>true if the folder does not include any subfolders</returns>    
        public bool IsLeaf()
        {
            if (subFolders.Count == 0) return true;
            else return false;

        }

        /// <summary>
        /// Clear the folder.
        /// </summary>    
        public void Clear()
        {
            subFolders.Clear();
        }
    }
}
