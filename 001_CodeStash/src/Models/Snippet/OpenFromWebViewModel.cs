/*
 * The form for opening code from a web address, together with the fetched code and its
 * highlighting style.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using CodeStash.Common.DataAccess.EntityFramework;

namespace CodeStash.Models.Snippet
{
    public class OpenFromWebViewModel
    {
        /// <summary>
        /// The web address of the code to open.
        /// </summary>
        [Required]
        [DisplayName("Web address")]
        public string FileName { get; set; }

        [DisplayName("Language")]
        public int LanguageId { get; set; }

        /// <summary>
        /// The fetched text, and CSS used to display it.
        /// </summary>
        public string ActualCode { get; set; }
        public bool CodeHasBeenParsed { get; set; }
        public string HighlightingCSS { get; set; }
        public List<Language> LanguageList { get; set; }
    }
}
