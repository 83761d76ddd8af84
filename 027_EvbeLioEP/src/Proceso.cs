/*
 * Maps a custom configuration section onto typed objects. The section holds a "Procesos"
 * collection whose child elements are tagged "Proceso", and each child carries a required
 * ProcesoTipo key plus Ensamblado and Clase strings. While the configuration is read, the
 * collection creates a Proceso for each child and keys it by ProcesoTipo, so the string indexer
 * finds entries by that value.
 */
using System;
using System.Configuration;
using EVROLIN.HG.Comun;

namespace EvbeLio.EP
{
    public class ProcesoSeccion : ConfigurationSection
    {
        [ConfigurationProperty("Procesos")]
        public ProcesoColeccion ProcesoElementos
        {
            get {return ((ProcesoColeccion) (base["Procesos"]));}
            set {base["Procesos"] = value;}
        }
    }
    
    public class ProcesoColeccion : ConfigurationElementCollection
    {
        public override ConfigurationElementCollectionType CollectionType  
        {  
            get { return ConfigurationElementCollectionType.BasicMapAlternate; }  
        }  
  
        protected override string ElementName  
        {  
            get { return PropertyName; }  
        }  
  
        internal const string PropertyName = "Proceso";  
  
        protected override bool IsElementName(string elementName)  
        {  
            // The match ignores case, so tags such as "proceso" or "PROCESO" are also accepted as
            // children.
            return elementName.Equals(PropertyName, StringComparison.InvariantCultureIgnoreCase);  
        }  
  
        public bool ExisteElemento(string elementName)  
        {  
            // Only tests whether the given tag name equals "Proceso"; it does not look through
            // stored entries.
            return IsElementName(elementName);
        }  
  
        public override bool IsReadOnly()  
        {  
            // Returning false lets code add or change entries after the section has been loaded.
            return false;  
        }  
  
        protected override ConfigurationElement CreateNewElement()  
        {  
            return new Proceso();  
        }  
  
        protected override object GetElementKey(ConfigurationElement element)  
        {  
            // ProcesoTipo is the lookup key used by the string indexer below.
            return ((Proceso) (element)).ProcesoTipo;  
        }  
  
        public Proceso this[int idx]  
        {  
            get { return (Proceso) BaseGet(idx); }  
        }  
  
        public new Proceso this[string elementName]  
        {  
            // The lookup is by ProcesoTipo value, not by tag name, and it yields null when no
            // entry has that key.
            get { return ((Proceso) (BaseGet((Object) elementName))); }  
        }  
    }
    
    public class Proceso : ConfigurationElement
    {
        [ConfigurationProperty("ProcesoTipo", IsRequired = true, IsKey = true, DefaultValue = "")]
        public string ProcesoTipo
        {
            get {return ((string) (base["ProcesoTipo"]));}
            set {base["ProcesoTipo"] = value;}
        }
        [ConfigurationProperty("Ensamblado", IsRequired = true, IsKey = false, DefaultValue = "")]
        public string Ensamblado 
        {
            get {return ((string) (base["Ensamblado"]));}
            set {base["Ensamblado"] = value;}
        }

        [ConfigurationProperty("Clase", IsRequired = true, IsKey = false, DefaultValue = "")]
        public string Clase
        {
            get {return ((string) (base["Clase"]));}
            set {base["Clase"] = value;}
        }
    }
}
