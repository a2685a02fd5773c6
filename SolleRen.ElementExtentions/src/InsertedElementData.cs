/*
 * Stores pairs that link a related Revit element to an inserted one. AddItem builds and appends
 * pairs, and Delete removes the pair whose inserted element matches by UniqueId.
 */
using System.Collections.Generic;

namespace SolleRen.ElementExtentions.StorageClasses
{ 
    public class InsertedElementData
    {
        public List<InsertedElementDataItem> Items;

        public InsertedElementData()
        {
            Items = new List<InsertedElementDataItem>();
        }

        public InsertedElementDataItem AddItem(Autodesk.Revit.DB.Element RelatedElement, Autodesk.Revit.DB.Element InsertedElement)
        {
            InsertedElementDataItem item = new InsertedElementDataItem();
            item.RelatedElement = RelatedElement;
            item.InsertedElement = InsertedElement;
            AddItem(item);
            return item;
        }
        public void AddItem(InsertedElementDataItem item)
        {
            // Items is public and could be set to null, so it is recreated before adding.
            if (Items == null)
            {
                Items = new List<InsertedElementDataItem> ();
            }
            Items.Add(item);
        }
        public void Delete(Autodesk.Revit.DB.Element Inserted)
        {
            if(Items != null)
            {
                foreach(InsertedElementDataItem item in Items) 
                { 
                    // Matching uses UniqueId, not object reference, so another Element instance
                    // for the same model element still matches.
                    if(item.InsertedElement.UniqueId == Inserted.UniqueId) 
                    {
                        Items.Remove(item);
                        // Returning at once avoids continuing the foreach over a changed list,
                        // which would throw, so only the first match is removed.
                        return;
                    }
                }
            }
        }
    }
}
