#!/usr/bin/env bash
# Recompute every part's held-out block from scratch, in dependency order (from anywhere in the checkout).
set -u
here=$(cd "$(dirname "$0")" && pwd)
cd "$(git rev-parse --show-toplevel)"
for p in Commons/Commons.csproj MailClientOauth2/MailClientOauth2.csproj MunicipalityService/MunicipalityService.csproj Payroll.Swissdec.Common/Payroll.Swissdec.Common.csproj DocumentService.DAL.API/DocumentService.DAL.API.csproj MigrationService/MigrationService.csproj Payroll.Model.API/Payroll.Model.API.csproj PayrollAdminBIZ/PayrollAdminBIZ.csproj QstTarifService/QstTarifService.csproj Payroll.EmailService/Payroll.EmailService.csproj MIVORIO.BIZ/MIVORIO.BIZ.csproj CommonsUI/CommonsUI.csproj ImportExportService.PersonenData/ImportExportService.PersonenData.csproj TopalLohnDataExporter/TopalLohnDataExporter.csproj; do
  d=$(dirname $p); rm -f $d/.holdout.json
  python3 "$here/holdout.py" $p
done
python3 "$here/groups.py"
python3 "$here/readme.py"
