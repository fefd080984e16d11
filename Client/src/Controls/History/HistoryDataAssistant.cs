/*
 * Turns the stored history into titled groups for display under one of five sorting modes, and
 * lists those modes with their display titles. GetGroups loads the collection through
 * HistoryProcessor and hands it to a dispatcher that picks a grouping routine. Each routine
 * buckets items by a key (parent folder name, first character of the file name, or calendar day),
 * orders the buckets, then orders the items inside each bucket by CreatedOn. Adding an item saves
 * it and rebuilds the groups from the items already shown plus the new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Client.Data;
using System.IO;
using Client.Utilities;

namespace Client.Controls.History
{
    public class HistoryDataAssistant
    {
        /// <summary>
        /// Values are set explicitly, so an integer passed in or stored maps to the same mode even
        /// if the members are reordered.
        /// </summary>
        public enum SortingMethods
        {
            Folder = 1,
            DateDesc = 2,
            DateAsc = 3,
            AlphabetAZ = 4,
            AlphabetZA = 5
        }

        /// <summary>
        /// Pairs a mode with its display text; ToString returns Title, so a list control showing
        /// these objects displays the title.
        /// </summary>
        public class SortingMethod
        {
            #region "Properties"

            public SortingMethods Method { get; set; }

            public string Title { get; set; }

            #endregion

            public override string ToString()
            {
                return Title;
            }
        }

        /// <summary>
        /// Searches a freshly built list for methodId; First throws InvalidOperationException when
        /// nothing matches, for example for a value cast from an integer outside 1 to 5.
        /// </summary>
        public SortingMethod GetSortingMethod(SortingMethods methodId)
        {
            IEnumerable<SortingMethod> available =
                 from m in GetAvailableSortingMethods()
                 where m.Method.Equals(methodId)
                 select m;

            return available.First();
        }

        /// <summary>
        /// Builds a new array on every call; the array order, starting with newest-first dates, is
        /// the order the modes are listed in and differs from the enum order.
        /// </summary>
        public SortingMethod[] GetAvailableSortingMethods()
        {
            return new SortingMethod[]
            {
                new SortingMethod()
                {
                    Method = SortingMethods.DateDesc,
                    Title = "Sort by date (new first)"
                },

                new SortingMethod() 
                { 
                    Method = SortingMethods.DateAsc, 
                    Title = "Sort by date (old first)" 
                },

                new SortingMethod() 
                { 
                    Method = SortingMethods.AlphabetAZ,
                    Title = "Sort alphabetically (A_Z)" 
                },

                new SortingMethod() 
                { 
                    Method = SortingMethods.AlphabetZA, 
                    Title = "Sort alphabetically (Z-A)"
                },

               new SortingMethod() 
               { 
                   Method = SortingMethods.Folder,
                   Title = "Sort by folder name"
               },
                
            };
        }

        /// <summary>
        /// Reads the whole history from storage on every call and groups it in the requested order.
        /// </summary>
        public List<HistoryGroup> GetGroups(SortingMethods sortingMethod)
        {
            //Getting collection
            HistoryProcessor processor = new HistoryProcessor();
            HistoryCollection collection = processor.GetHistory();

            return GetSortedGroups(sortingMethod, collection);
        }

        private List<HistoryGroup> GetSortedGroups(SortingMethods sortingMethod, HistoryCollection collection)
        {
            // An enum value that no case covers, such as one cast from an out-of-range integer,
            // falls through to the oldest-first date grouping after the switch.
            switch (sortingMethod)
            {
                case SortingMethods.Folder: return GetGroupsSortedByFolder(collection);

                case SortingMethods.DateAsc: return GetGroupsSortedByDate(collection, true);

                case SortingMethods.DateDesc: return GetGroupsSortedByDate(collection, false);

                case SortingMethods.AlphabetAZ: return GetGroupsSortedAlphabetically(collection, true);

                case SortingMethods.AlphabetZA: return GetGroupsSortedAlphabetically(collection, false);
            }
            
            return GetGroupsSortedByDate(collection, true);
        }

        /// <summary>
        /// Flattens the groups into one new list, keeping the group order and the item order within
        /// each group.
        /// </summary>
        public List<HistoryItem> ToHistoryItems(List<HistoryGroup> groups)
        {
            List<HistoryItem> items = new List<HistoryItem>();

            foreach (HistoryGroup group in groups)
            {
                items.AddRange(group.Items);
            }

            return items;
        }

        /// <summary>
        /// Rebuilds from the items the caller already holds in groups rather than reloading
        /// storage, so the result is what is currently shown plus newItem.
        /// </summary>
        public List<HistoryGroup> AddItemAndGetUpdatedGroups(SortingMethods sortingMethod, HistoryItem newItem, List<HistoryGroup> groups)
        {
            List<HistoryItem> items = ToHistoryItems(groups);
            items.Add(newItem);

            //Save new items.
            HistoryProcessor processor = new HistoryProcessor();
            // The item is saved before regrouping; the returned groups are built only from the
            // in-memory list.
            processor.AddHistoryItem(newItem);

            HistoryCollection newCollection = new HistoryCollection(items);

            return GetSortedGroups(sortingMethod, newCollection);
        }

        /// <summary>
        /// Replaces each group's Items with a new list ordered by CreatedOn; LINQ ordering is
        /// stable, so items with equal timestamps keep their previous relative order.
        /// </summary>
        private void SortHistoryItemsByDateInsideGroups(List<HistoryGroup> groups, bool newFirst)
        {
            foreach (HistoryGroup group in groups)
            {
                if(newFirst)
                {
                    group.Items = (from item in @group.Items
                                   orderby item.CreatedOn descending
                                   select item).ToList();    
                }
                else
                {
                    group.Items = (from item in @group.Items
                                          orderby item.CreatedOn
                                          select item).ToList();    
                }
             
            }
        }

        private List<HistoryGroup> GetGroupsSortedByFolder(HistoryCollection collection)
        {
            Dictionary<string, List<HistoryItem>> groups = new Dictionary<string, List<HistoryItem>>();
            foreach (HistoryItem item in collection)
            {
                // Only the immediate parent folder's name is used, so C:\A\Music\x.mp3 and
                // D:\B\Music\y.mp3 both land in the group "Music".
                DirectoryInfo info = new DirectoryInfo(Path.GetDirectoryName(item.FilePath));

                string groupName = info.Name;

                if (!groups.ContainsKey(groupName))
                {
                    groups.Add(groupName, new List<HistoryItem>());
                }

                groups[groupName].Add(item);
            }

            List<HistoryGroup> result = new List<HistoryGroup>();
            foreach (KeyValuePair<string, List<HistoryItem>> element in groups)
            {
                result.Add(new HistoryGroup()
                {
                    Title = element.Key,
                    Items = element.Value
                });
            }

            // Folder groups are always ascending by title, with the default culture-aware string
            // comparison, and their items are always newest first.
            result = (from element in result
                      orderby element.Title
                      select element).ToList();

            SortHistoryItemsByDateInsideGroups(result, true);

            return result;
        }

        private List<HistoryGroup> GetGroupsSortedAlphabetically(HistoryCollection collection, bool AZ)
        {
            Dictionary<string, List<HistoryItem>> groups = new Dictionary<string, List<HistoryItem>>();
            foreach (HistoryItem item in collection)
            {
                // The key is the first character of the file name without its extension, and the
                // dictionary compares keys case-sensitively, so "apple.mp4" and "Apple.mp4" form
                // separate groups "a" and "A".
                string groupName = Path.GetFileNameWithoutExtension(item.FilePath).Substring(0,1);

                if (!groups.ContainsKey(groupName))
                {
                    groups.Add(groupName, new List<HistoryItem>());
                }

                groups[groupName].Add(item);
            }

            List<HistoryGroup> result = new List<HistoryGroup>();
            foreach (KeyValuePair<string, List<HistoryItem>> element in groups)
            {
                result.Add(new HistoryGroup()
                {
                    Title = element.Key,
                    Items = element.Value
                });
            }

            // Only the group order follows AZ; the items inside each letter group are newest first
            // in both directions.
            if(AZ)
            {
                result = (from element in result
                          orderby element.Title
                          select element).ToList();
            }
            else
            {
                result = (from element in result
                          orderby element.Title descending
                          select element).ToList();
            }
        
            SortHistoryItemsByDateInsideGroups(result, true);

            return result;
        }

        /// <summary>
        /// oldFirst true means oldest day first, both for the groups and for the items inside each group.
        /// </summary>
        private List<HistoryGroup> GetGroupsSortedByDate(HistoryCollection collection, bool oldFirst)
        {
            Dictionary<DateTime, List<HistoryItem>> groups = new Dictionary<DateTime, List<HistoryItem>>();
            foreach (HistoryItem item in collection)
            {
                // Date drops the time of day, so items created at 09:00 and at 18:30 on the same
                // day share one group.
                DateTime group = item.CreatedOn.Date;

                if (!groups.ContainsKey(group))
                {
                    groups.Add(group, new List<HistoryItem>());
                }

                groups[group].Add(item);
            }

            DateTime[] orderedGroups;

            if(!oldFirst)
            {
                var groupArray = from element in groups.Keys
                                 orderby element descending
                                 select element;

                orderedGroups = groupArray.ToArray();
            }
            else
            {
                var groupArray = from element in groups.Keys
                                 orderby element
                                 select element;

                orderedGroups = groupArray.ToArray();
            }
            
            List<HistoryGroup> result = new List<HistoryGroup>();
            foreach (DateTime element in orderedGroups)
            {
                // ToShortDateString formats the day with the current culture, so group titles vary
                // with regional settings.
                result.Add(new HistoryGroup()
                {
                    Title = element.ToShortDateString(),
                    Items = groups[element]
                });
            }

            // Passes the inverse of oldFirst as newFirst, so items inside each day run in the same
            // direction as the days themselves.
            SortHistoryItemsByDateInsideGroups(result, oldFirst ? false: true);

            return result;
        }
    }
}
