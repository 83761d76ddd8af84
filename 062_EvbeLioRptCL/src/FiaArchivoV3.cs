/*
 * Holds the shared state and setup for one part of a class that derives from BaseBD and implements
 * IArchivosPLanos. The constructor hands MotorBD to the base and builds its helpers from Motor,
 * and the object-taking Ejecutar forwards to the parameterless overload.
 */
using EvbeLio.Rpt.CL;
using System.Collections.Generic;
using System.Data;
using System.Text;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    public partial class FiaArchivoV3 : BaseBD, IArchivosPLanos
    {
        private HerramientasReportes prcHerramientas;
        private IDbConnection cnBD;
        private IDbCommand Provisional;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;
        private decimal dSecuencia;
        private long CodPeticion;
        private bool bCterEspeciales;
        private bool bArchivoBase;
        private bool bReportarDiasESPARL;
        /// <summary>
        /// Initialized here, so each instance starts with an empty line buffer and an empty map.
        /// </summary>
        private StringBuilder sbLinea = new StringBuilder();
        private Dictionary<string, decimal> empleadoValor = new Dictionary<string, decimal>();

        private decimal dFila = default(decimal);
        private int iDebugError = 0;
        long posicion = 0;
        string sParamXML = "";

        public FiaArchivoV3(Motor MotorBD)
            : base(MotorBD)
        {
            // This runs after base(MotorBD), so Motor is already available to every helper.
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// The argument is ignored. The single-object signature suits callbacks that pass one state
        /// value.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }
    }
}
