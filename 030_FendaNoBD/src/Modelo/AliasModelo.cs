// Clases del modelo que 030 pide con un nombre y que FendaNo.Modelo tiene con otro (sufijo _TO).
global using OrigenEscalamiento_MTH = FendaNo.Modelo.HG.TO.OrigenEscalamiento_MTH_TO;
global using MotivoCertificacion_MPP = FendaNo.Modelo.PP.TO.MotivoCertificacion_MPP_TO;
global using PasoXProcesoCertificacion_MPP = FendaNo.Modelo.PP.TO.PasoXProcesoCertificacion_MPP_TO;
global using Parentesco_MPP = FendaNo.Modelo.PP.TO.Parentesco_MPP_TO;
global using ParentescoRepresentante_MPE = FendaNo.Modelo.PE.TO.ParentescoRepresentante_MPE_TO;
global using MotivoDesistimiento_MPE = FendaNo.Modelo.PE.TO.MotivoDesistimiento_MPE_TO;
global using NivelContratacion_MPP = FendaNo.Modelo.PE.TO.NivelContratacion_MPE_TO;
global using MotivoInvalidez_MPE = FendaNo.Modelo.PE.TO.MotivoInvalidez_TO;
// y al revés: contextos TO que piden con sufijo _TO clases que FendaNo.Modelo.PE tiene sin él.
global using Certificacion_MPP_TO = FendaNo.Modelo.PE.Certificacion_MPP;
global using CertificacionDocumentos_MPP_TO = FendaNo.Modelo.PE.CertificacionDocumento_MPP;
global using ValidacionEmpleado_MPP_TO = FendaNo.Modelo.PE.ValidacionEmpleado_MVPP;
global using ActoAdministrativo_MTH_TO = FendaNo.Modelo.PE.ActoAdministrativo_MH;
