#!/usr/bin/env bash
# Recompute every part's held-out block from scratch, in dependency order (from anywhere in the checkout).
set -u
here=$(cd "$(dirname "$0")" && pwd)
cd "$(git rev-parse --show-toplevel)"
for p in 001_Commons/Commons.csproj 006_MailClientOauth2/MailClientOauth2.csproj 008_MunicipalityService/MunicipalityService.csproj 011_PayrollSwissdecCommon/Payroll.Swissdec.Common.csproj 003_DocumentServiceDALAPI/DocumentService.DAL.API.csproj 007_MigrationService/MigrationService.csproj 010_PayrollModelAPI/Payroll.Model.API.csproj 012_PayrollAdminBIZ/PayrollAdminBIZ.csproj 013_QstTarifService/QstTarifService.csproj 009_PayrollEmailService/Payroll.EmailService.csproj 004_MIVORIOBIZ/MIVORIO.BIZ.csproj 002_CommonsUI/CommonsUI.csproj 005_ImportExportServicePersonenData/ImportExportService.PersonenData.csproj 014_TopalLohnDataExporter/TopalLohnDataExporter.csproj; do
  d=$(dirname $p); rm -f $d/.holdout.json
  python3 "$here/holdout.py" $p
done
python3 "$here/groups.py"
python3 "$here/readme.py"
