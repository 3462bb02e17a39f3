#!/usr/bin/env python3
"""Iteratively hold out files that fail to compile in one project. Usage: holdout.py <csproj> [maxiter]
Writes the held-out set to <projdir>/.holdout.json: {file: first error message}."""
import json, os, re, subprocess, sys
proj = os.path.abspath(sys.argv[1]); pdir = os.path.dirname(proj)
maxit = int(sys.argv[2]) if len(sys.argv) > 2 else 40
hf = os.path.join(pdir, ".holdout.json")
held = json.load(open(hf)) if os.path.exists(hf) else {}
props = os.path.join(pdir, "holdout.props")
ERR = re.compile(r"^(?P<f>[^(\s][^(]*)\(\d+,\d+\): error (?P<code>CS\d+): (?P<msg>.*?) \[(?P<p>[^\]]+)\]$")
def write():
    s = open(proj).read()
    s = re.sub(r"  <!-- held out: begin -->.*<!-- held out: end -->\n", "", s, flags=re.S)
    if held:
        g = "  <!-- held out: begin -->\n  <ItemGroup>\n" + "".join(f'    <Compile Remove="{k}" />\n' for k in sorted(held)) + "  </ItemGroup>\n  <!-- held out: end -->\n"
        s = s.replace("</Project>", g + "</Project>")
    open(proj, "w").write(s)
    json.dump(held, open(hf, "w"), indent=0, sort_keys=True)
for it in range(maxit):
    write()
    out = subprocess.run(["dotnet", "build", proj, "-nologo", "-v:q", "-clp:NoSummary"],
                         capture_output=True, text=True).stdout
    new = {}
    other = []
    for line in out.splitlines():
        m = ERR.match(line.strip())
        if not m: 
            if " error " in line: other.append(line)
            continue
        if os.path.abspath(m["p"]) != proj: other.append(line); continue
        rel = os.path.relpath(os.path.abspath(m["f"]), pdir)
        if rel not in held and rel not in new: new[rel] = f'{m["code"]}: {m["msg"]}'
    if other and not new:
        print("\n".join(other[:20])); break
    if not new:
        print(f"{proj}: clean after {it} iterations, {len(held)} held out"); break
    held.update(new); print(f"iter {it}: +{len(new)} (total {len(held)})", flush=True)
write()
