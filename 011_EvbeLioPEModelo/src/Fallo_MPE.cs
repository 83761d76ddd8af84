/*
 * Holds one Fallo record as a flat set of codes, names, dates, money amounts and text fields, most
 * of them nullable so absent data stays null rather than zero or an empty date. Besides plain get
 * and set, it offers a reflection lookup that returns any public property's value from its name as
 * a string. Code that works from column or field names can use it to read a member without naming
 * it at compile time.
 */
using System;
using System.Reflection;

namespace EvbeLio.PE.Modelo;

public class Fallo_MPE {
    /// <summary>
    /// One of three non-nullable members, with CODESTADOFALLO and FECHACREACION; when unset it
    /// reads 0 rather than null, so a missing code cannot be told from a real zero.
    /// </summary>
    public decimal  CODPRESTACION { get; set; }                
    public decimal? CODSOLICITANTE { get; set; }               
    public decimal? CODEMPLEADO { get; set; }                  
    public decimal? CODPRESTACIONREF { get; set; }             
    public decimal? CODMODELOPRE { get; set; }                 
    public string? NOMBREDEMANDANTE { get; set; }              
    public string? NUMERODOCDEMANDATE { get; set; }            
    public string? CONSECUTIVOLEGIS { get; set; }              
    public string? RADICADOEXPEDIENTE { get; set; }            
    public string? ABOGADOASIGNADO { get; set; }               
    public string? TIPOSUBCATEGORIA { get; set; }              
    public string? ZONA { get; set; }                          
    public string? RESOLUCION { get; set; }                    
    public DateTime? FECHARESOLUCION { get; set; }              
    public string? APODERADODEMANDANTE { get; set; }           
    public string? ESTADOLEGIS { get; set; }                   
    public decimal CODESTADOFALLO { get; set; }                
    public string? OBSERVACIONESFOMAG { get; set; }            
    public string? OBSERVACIOESUDJ { get; set; }               
    public string? OBSERVACIONES { get; set; }                 
    public string? USUARIO { get; set; }                       
    public string? USUARIOAPROBADOR { get; set; }              
    public DateTime? FECHAASIGLEGIS { get; set; }               
    public DateTime? FECHAASIGFOMAG { get; set; }               
    public DateTime? FECHAEJECUTORIA { get; set; }              
    public DateTime? FECHASOLICITUDCUMPLIMIENTO { get; set; }   
    public DateTime? FECHAPAGOFOMAG { get; set; }               
    public decimal? VALORMORA { get; set; }                    
    public string? NUMERORADICADO { get; set; }                
    public DateTime? FECHARADICADO { get; set; }                
    /// <summary>
    /// Not nullable: an object built without setting it holds DateTime.MinValue, which the name
    /// lookup below returns like any real date.
    /// </summary>
    public DateTime FECHACREACION { get; set; }                
    public DateTime? FECHAESTADO { get; set; }                  
    public string? NOMBREARCHIVO { get; set; }                 
    public string? NOMBREARCHIVOORIGINAL { get; set; }         
    public string? RUTA { get; set; }                          
    public string? NUMERODOCAPODERADO { get; set; }            
    public string? NUMEROTARPROAPODERADO { get; set; }         
    public DateTime? FECHADEEFECTOS { get; set; }               
    public string? DESPACHOJUDICIAL { get; set; }              
    public DateTime? FECHAFALLOINSTANCIA1 { get; set; }         
    public DateTime? FECHAFALLOINSTANCIA2 { get; set; }         
    public DateTime? FECHACUMPLIMIENTOSENTENCIA { get; set; }   
    public DateTime? FECHAMANDAMIENTOPAGO { get; set; }         
    public DateTime? FECHASENTENCIAULTIMA { get; set; }         
    public DateTime? FECHANOTIFICACIONAUTO { get; set; }        
    public decimal? VALORPAGOASIGNADOXJUEZ { get; set; }       
    public DateTime? FECHAPRESCRIPCIONXJUEZ { get; set; }       
    public string? TIPOCASO { get; set; }                      
    public string? TIPOCASOCATEGORIA { get; set; }             
    public string? SUBTIPOPRESTACION { get; set; }             
    public string? ROLFOMAG { get; set; }                      
    public string? NUMEROPROCESO { get; set; }                 
    public DateTime? FECHARADICADOPROCESO { get; set; }         
    public decimal? DIASMORA { get; set; }                     
    public decimal? CODTIPOINTERES { get; set; }               
    public decimal? CODPROCESOLIQFALLO { get; set; }           
    public DateTime? FECHAADMISION { get; set; }                
    public DateTime? FECHAPAGOLIMINTERES { get; set; }          
    public decimal? CODTIPOINDEXACION { get; set; }            
    public DateTime? FECHAPAGOJUEZ { get; set; }                
    public DateTime? FECHAINISANCIONMORAFOMAG { get; set; }     
    public DateTime? FECHAINISANCIONMORAJUEZ { get; set; }      
    public string? CODCRONOGRAMAPAGO { get; set; }             
    public string? RESPUESTAPAGO { get; set; }                 
    public string? ESTADOPAGO { get; set; }                    
	public string? TIPOVALORCOSTA { get; set; }                
    public decimal? VALORCOSTA { get; set; }                   
    public decimal? TIENECOSTAS { get; set; }                  
    public string? ARCHIVOLOG { get; set; }                    
    public string? CODFACTORLOG { get; set; }                  

    /// <summary>
    /// Finds a public property on the runtime type by exact, case-sensitive name and returns its
    /// value boxed as object, so callers must cast; a nullable member holding no value gives null.
    /// Example: "VALORMORA" gives a boxed decimal or null, and "RUTA" gives a string or null.
    /// </summary>
    public object GetPropertyValuePerson(string propertyName) {
        // GetType() yields the runtime type, so properties a subclass adds are found too; a null
        // name makes GetProperty throw ArgumentNullException before the check below.
        PropertyInfo propiedad = GetType().GetProperty(propertyName);
        // An unknown name, or one in the wrong letter case such as "codprestacion", ends here in
        // an ArgumentException naming the property and class, never in a null result.
        if (propiedad == null) {
            throw new ArgumentException($"La propiedad '{propertyName}' no existe en la clase '{GetType().Name}'.");
        }

        // Reads from this instance; for a value-type member such as DIASMORA the caller gets a
        // boxed copy, so changing it leaves the property untouched.
        return propiedad.GetValue(this);
    }
}
