/*
 * Describes an XML translations document for XmlSerializer. The root element is Translations in
 * the empty namespace, holding repeated Translation entries. Each entry carries Caption and
 * DisplayFolder as child elements and five other strings as attributes. The classes only store
 * values; reading and writing are left to the serializer.
 */
using System.Xml.Serialization;

namespace RenveRex.Model.Module
{
/// <summary>
/// AnonymousType means the type has no named schema type of its own; IsNullable=false means the
/// root is never written with xsi:nil.
/// </summary>
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
[System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
public class Translations {
    
    private TranslationsTranslation[] translationField;
    
    /// <summary>
    /// Naming the element here flattens the array, so each item is written as a direct Translation
    /// child of the root with no wrapping element.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute("Translation")]
    public TranslationsTranslation[] Translation {
        get {
            return this.translationField;
        }
        set {
            this.translationField = value;
        }
    }
}

[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public class TranslationsTranslation {
    
    private string captionField;
    
    private string displayFolderField;
    
    private string analyticalObjectField;
    
    private string transPathField;
    
    private string transKeyField;
    
    private string elementNameField;
    
    private string captionEnglishField;
    
    private string displayFolderEnglishField;
    
    /// <summary>
    /// Caption and DisplayFolder carry no attribute marker, so the serializer reads and writes them
    /// as child elements with text content.
    /// </summary>
    public string Caption {
        get {
            return this.captionField;
        }
        set {
            this.captionField = value;
        }
    }
    
    public string DisplayFolder {
        get {
            return this.displayFolderField;
        }
        set {
            this.displayFolderField = value;
        }
    }
    
    /// <summary>
    /// XmlAttribute makes this property serialize as an attribute of the Translation element, named
    /// after the property.
    /// </summary>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string AnalyticalObject {
        get {
            return this.analyticalObjectField;
        }
        set {
            this.analyticalObjectField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string TransPath {
        get {
            return this.transPathField;
        }
        set {
            this.transPathField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string TransKey {
        get {
            return this.transKeyField;
        }
        set {
            this.transKeyField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string ElementName {
        get {
            return this.elementNameField;
        }
        set {
            this.elementNameField = value;
        }
    }
    
    /// <summary>
    /// The English caption and folder are attributes, unlike Caption and DisplayFolder, which are
    /// child elements, so they sit on the Translation tag itself.
    /// </summary>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string CaptionEnglish {
        get {
            return this.captionEnglishField;
        }
        set {
            this.captionEnglishField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string DisplayFolderEnglish {
        get {
            return this.displayFolderEnglishField;
        }
        set {
            this.displayFolderEnglishField = value;
        }
    }
}
}
