/*
 * Plain data holder for a list of DocIdItem entries with a creation date and a period string;
 * DocIdItems starts as an empty list, so it is not null unless a caller assigns null, while
 * CreationDate reads DateTime.MinValue until set.
 */
using System;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Model
{
    public class DocIdModel
    {
        public List<DocIdItem> DocIdItems { get; set; } = new List<DocIdItem>();

        public DateTime CreationDate { get; set; }

        public string Period { get; set; }

    }
}
