namespace cyroRel.Plugins.Classification.ExtraAttributes
{
    /// <summary>
    /// Format for an ExtraAttribute
    /// </summary>
    public enum ExtraAttributeFormat
    {
        /// <summary>
        /// Simple Text, mostly not binded
        /// Info: To have input for RegExs, use <see cref="Memo"/> instead
        /// </summary>
        Text,      
        
        /// <summary>
        /// Simple Text, mostly not binded, "Multiline"
        /// </summary>
        Memo,      
        
        /// <summary>
        /// Email, allowes altering and alerting
        /// Info: To save the Text, use <see cref="Text"/> instead
        /// </summary>
        Email,     
        
        /// <summary>
        /// number Text, allows allert on wrong input
        /// </summary> 
        Number,
        
        /// <summary>
        /// Same as <see cref="Number"/> but as slider
        /// </summary> 
        NumberSlider,

        /// <summary>
        /// currency Text, allows allert on wrong input, supports "," or "."
        /// </summary>
        Currency,      
        
        /// <summary>
        /// Date Picker, no diag
        /// </summary>
        Date,          
        
        /// <summary>
        /// Toggle, bool, mostly does not need to be binded
        /// </summary>
        Boolean_Toggle, 
        
        /// <summary>
        /// Checkbox, bool, mostly does not need to be binded
        /// </summary>
        Boolean_Checkbox,   

        /// <summary>
        /// Combobox, mostly only readonly
        /// </summary>
        List_Combo,       
        
        /// <summary>
        /// Radio Buttons, mostly only readonly
        /// </summary>
        List_Radio,       
        
        /// <summary>
        /// Radio Buttons, mostly only readonly, horizontal oriented
        /// </summary>
        List_Radio_Horizontal, 
        
        /// <summary>
        /// Radio Buttons, mostly only readonly, vertical oriented
        /// </summary>
        List_Radio_Vertical, 
        
        /// <summary>
        /// Combobox, offering database values from a configured Repository list
        /// </summary>
        Lookup_Combo,      
        
        /// <summary>
        /// Combobox, offering values, after user typed 2 characters in a full text search
        /// </summary>
        FullTextLookup_Combo, 
        
        /// <summary>
        /// Content from a configured Repository
        /// </summary>
        Grid,              
        
        /// <summary>
        /// Content from a configured Repository, gets a context menu to manipulate that repo on the fly
        /// </summary>
        GridButtonBar,     
        
        /// <summary>
        /// Content from a configured Repository, gets a context menu with item picker to connect current item with item from a repo
        /// </summary>
        GridButtonBarAddLink,


        /// <summary>
        /// Meta Format to get an image from another extra attribute (on document or elementformat)
        /// </summary>
        ImageBasedValue,   
        
        /// <summary>
        /// Will embed another <see cref="LayoutBox" />
        /// </summary>
        LayoutBoxConfig,
        
        /// <summary>
        /// A Link Object with target and readonly
        /// </summary>
        Link,
        
        /// <summary>
        /// Can fire an event, mostly buttons on itemview
        /// </summary>
        Button,
        
        /// <summary>
        /// Display a Location via URL
        /// </summary>
        Location, 
        
        /// <summary>
        /// Embed a raw view via URL
        /// </summary>
        WebContent, 
        
        /// <summary>
        /// Content from a configured Repository, setting the image for the item itself
        /// </summary>
        ImageBasedFolder,

        /// <summary>
        /// A Telephone Object which works in the Tapi plugin
        /// </summary>
        Telephone,

        /// <summary>
        /// Content from a configured Repository, only readonly, prioritized display of upcoming events
        /// </summary>
        ActivityList,


        /// <summary>
        /// Another repository configuration, readonly, allows to display a result list based on elements from another grid
        /// </summary>
        SearchResult,

        /// <summary>
        /// Combination of repository + metadata, specifically for image retrieval
        /// </summary>
        ImageFromDocumentList
    }
}
