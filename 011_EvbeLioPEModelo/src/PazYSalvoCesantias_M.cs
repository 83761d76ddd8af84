/*
 * Pairs an employee code with a list of request rows that starts empty. Each row has the same
 * fields as PeticionArchivoCert_M except its Parameters dictionary, including a nullable start
 * date and a Descargar flag.
 */
using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class CertCesantiaseInteresesVM
    {
        public decimal CodEmpleado { get; set; }        
        public List<PeticionArchivoCertCes_M> Peticiones { get; set; } = new List<PeticionArchivoCertCes_M>();
    }
    
    public class PeticionArchivoCertCes_M
    {
        public decimal CodPeticion { get; set; }
        public DateTime? FechaIni { get; set; }
        public string Peticion { get; set; }
        public string Estado { get; set; }
        public string EstadoDescripcion { get; set; }
        public string Archivo { get; set; }
        public bool Descargar { get; set; }
    }
}
