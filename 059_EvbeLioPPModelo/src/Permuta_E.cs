/*
 * Pairs two employees for a permuta. The NOM_ fields describe the first employee's binding and the
 * TER_ fields describe the second's, each with dependency, locality, position, contracting level,
 * institution, site, cost center, branch and educational areas. Only the NOM_ side also carries
 * the administrative act code, number and date and a start date; both sides carry FECHAINILIQ.
 * PuedeEjecutarPermuta is recomputed from the two employee codes on every read and is not stored.
 */
using System;

namespace EvbeLio.PP.Modelo
{
    public class Permuta_E
    {
        /// <summary>
        /// EMPLEADODOCENTE1 and EMPLEADODOCENTE2 are separate strings beside NOM_CODEMPLEADO and
        /// TER_CODEMPLEADO, and they do not enter PuedeEjecutarPermuta.
        /// </summary>
        public  string EMPLEADODOCENTE1 { get; set; }
        /// <summary>
        /// Employee codes are strings here, unlike the decimal CODEMPLEADO of
        /// InfoEmpleadoPermuta_MVPP, so filling this from that row needs a conversion.
        /// </summary>
        public string NOM_CODEMPLEADO { get; set; }
        public string NOM_EMPLEADO { get; set; }

        public string NOM_CODDEPENDENCIA { get; set; }
        public string NOM_DEPENDENCIA { get; set; }
        public string NOM_ESTADO { get; set; }
        public string NOM_CODLOCALIDAD { get; set; }
        public string NOM_LOCALIDAD { get; set; }
        public string NOM_CODCARGO { get; set; }
        public string NOM_CARGO { get; set; }
        public string NOM_ENCARGO { get; set; }
        public decimal NOM_CODNIVELCONTRATACION { get; set; }
        public string NOM_NIVELCONTRATACION { get; set; }
        public string NOM_FUNCION { get; set; }
        public string NOM_AREA { get; set; }
        public string NOM_CODINSTITUCION { get; set; }
        public string NOM_INSTITUCION { get; set; }

        public string NOM_CODSEDE { get; set; }
        public string NOM_SEDE { get; set; }

        public string NOM_CODCENTROCOSTO { get; set; }
        public string NOM_CENTROCOSTO { get; set; }
        public decimal NOM_CODSUCURSAL { get; set; }
        public string NOM_SUCURSAL { get; set; }

        public decimal NOM_NUMVINCULACION { get; set; }
        public decimal NOM_VINCULACIONDET { get; set; }
        /// <summary>
        /// Only the NOM_ side has administrative act fields. These dates, like NOM_FECHAINI, are
        /// non-nullable and read DateTime.MinValue when unset.
        /// </summary>
        public decimal NOM_CODACTOADMINISTRATIVO { get; set; }
        public string NOM_NUMACTOADMINISTRATIVO { get; set; }
        public DateTime NOM_FECHAACTOADMINISTRATIVO { get; set; }
        public DateTime NOM_FECHAINI { get; set; }
        public DateTime NOM_FECHAINILIQ { get; set; }

        public decimal NOM_CODAREAEDUCATIVA { get; set; }
        public string NOM_AREAEDUCATIVA { get; set; }
        public decimal NOM_CODAREAEDUCATIVATECNICA { get; set; }
        public string NOM_AREAEDUCATIVATECNICA { get; set; }
        public string NOM_OTRAAREAEDUCATIVATECNICA { get; set; }


        public string EMPLEADODOCENTE2 { get; set; }
        public string TER_CODEMPLEADO { get; set; }
        public string TER_EMPLEADO { get; set; }

        public string TER_CODDEPENDENCIA { get; set; }
        public string TER_DEPENDENCIA { get; set; }

        public string TER_ESTADO { get; set; }
        public string TER_CODLOCALIDAD { get; set; }
        public string TER_LOCALIDAD { get; set; }
        public string TER_CODCARGO { get; set; }
        public string TER_CARGO { get; set; }
        public string TER_ENCARGO { get; set; }
        public decimal TER_CODNIVELCONTRATACION { get; set; }
        public string TER_NIVELCONTRATACION { get; set; }
        public string TER_FUNCION { get; set; }
        public string TER_AREA { get; set; }
        public string TER_CODINSTITUCION { get; set; }
        public string TER_INSTITUCION { get; set; }

        public string TER_CODSEDE { get; set; }
        public string TER_SEDE { get; set; }

        public string TER_CODCENTROCOSTO { get; set; }
        public string TER_CENTROCOSTO { get; set; }
        public decimal TER_CODSUCURSAL { get; set; }
        public string TER_SUCURSAL { get; set; }

        public decimal TER_NUMVINCULACION { get; set; }
        public decimal TER_VINCULACIONDET { get; set; }
        /// <summary>
        /// The TER_ side has FECHAINILIQ but no FECHAINI or administrative act fields.
        /// </summary>
        public DateTime TER_FECHAINILIQ { get; set; }

        public decimal TER_CODAREAEDUCATIVA { get; set; }
        public string TER_AREAEDUCATIVA { get; set; }
        public decimal TER_CODAREAEDUCATIVATECNICA { get; set; }
        public string TER_AREAEDUCATIVATECNICA { get; set; }
        public string TER_OTRAAREAEDUCATIVATECNICA { get; set; }
        /// <summary>
        /// True only when both NOM_CODEMPLEADO and TER_CODEMPLEADO are neither null nor empty; for
        /// example, NOM_CODEMPLEADO "12" with TER_CODEMPLEADO null gives false. Whitespace-only
        /// codes count as present because IsNullOrEmpty does not trim, and no other field, such as
        /// the binding numbers, is checked.
        /// </summary>
        public bool PuedeEjecutarPermuta 
        { 
            get
            { 
                return !string.IsNullOrEmpty(NOM_CODEMPLEADO) && !string.IsNullOrEmpty(TER_CODEMPLEADO);
            }
        }
    }
}
