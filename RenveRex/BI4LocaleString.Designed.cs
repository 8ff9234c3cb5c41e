using System.Xml.Serialization;

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public class BI4LocaleString {
    
    private string captionField;
    
    private string displayFolderField;
    
    private string analyticalObjectField;
    
    private string transPathField;
    
    private string transKeyField;
    
    private string transKeyByNameField;
    
    private string elementNameField;

    private string captionEnglishField;

    private string displayFolderEnglishField;

    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=false)]
    public string Caption {
        get {
            return this.captionField;
        }
        set {
            this.captionField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=false)]
    public string DisplayFolder {
        get {
            return this.displayFolderField;
        }
        set {
            this.displayFolderField = value;
        }
    }
    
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
    public string TransKeyByName {
        get {
            return this.transKeyByNameField;
        }
        set {
            this.transKeyByNameField = value;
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

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string CaptionEnglish
    {
        get
        {
            return this.captionEnglishField;
        }
        set
        {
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
