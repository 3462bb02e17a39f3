#!/usr/bin/env python3
"""Rewrite each part's held-out ItemGroup into commented groups and print the README section."""
import json, glob, os, re, collections
import subprocess
root = subprocess.run(['git','rev-parse','--show-toplevel'],capture_output=True,text=True).stdout.strip()
decl = collections.defaultdict(set)  # type name -> files (all parts)
for f in glob.glob(root + '/*/src/**/*.cs', recursive=True):
    for m in re.finditer(r'\b(?:class|interface|enum|struct|delegate\s+\S+)\s+([A-Za-z_]\w*)', open(f, encoding='utf-8', errors='replace').read()):
        decl[m[1]].add(os.path.relpath(f, root))
def reason(proj_dir, msg, heldall):
    m = re.search(r"name '([^']+)' does not exist in the namespace '([^']+)'", msg)
    name = None
    if m: name, ns = m[1], m[2]
    else:
        m = re.search(r"(?:type or namespace name|The name) '([^']+)' (?:could not be found|does not exist in the current context)", msg)
        if m: name, ns = m[1], ''
    code = msg.split(':')[0]
    if ': needs ' in msg: return msg.split(': ', 1)[1]
    if code in ('CS0101', 'CS0102', 'CS0111', 'CS0260', 'CS0263', 'CS0121', 'CS0229'):
        return 'stands twice: a piece or second copy of a class'
    if name:
        full = (ns + '.' + name) if ns else name
        base = re.sub(r'<.*', '', name)
        if full.startswith('DevExpress') or ns.startswith('DevExpress') or name == 'DevExpress':
            return 'needs the DevExpress stand-ins in stubs/'
        if full.startswith('combit') or name == 'combit':
            return 'needs the List & Label stand-in (combit) in stubs/'
        if any(os.path.relpath(f, root) in heldall for f in decl.get(base, ())) and not ns:
            return 'uses classes of files held out here'
        if ns: return f"misses names in namespace {ns.split('.')[0]}.*"
        if base[:1].islower() or base in ('Properties',): return 'misses namespaces'
        return 'misses types that no file in the build declares'
    return 'other compile errors (' + code + ')'
held_all = set()
data = {}
for f in sorted(glob.glob(root + '/*/.holdout.json')):
    d = json.load(open(f)); pdir = os.path.dirname(f); data[pdir] = d
    held_all |= {os.path.relpath(os.path.join(pdir, k), root) for k in d}
readme = []
for pdir, d in data.items():
    groups = collections.defaultdict(list)
    names = collections.defaultdict(set)
    for k, v in d.items():
        r = reason(pdir, v, held_all); groups[r].append(k)
        m = re.search(r"'([^']+)'", v)
        mq = re.search(r"name '([^']+)' does not exist in the namespace '([^']+)'", v)
        if mq: m = [None, mq[2] + '.' + mq[1]]
        if r.startswith('misses') and m: names[r].add(m[1])
    proj = glob.glob(pdir + '/*.csproj')[0]
    s = open(proj).read()
    s = re.sub(r"  <!-- held out: begin -->.*<!-- held out: end -->\n", "", s, flags=re.S)
    if d:
        g = "  <!-- held out: begin -->\n"
        for r in sorted(groups):
            detail = (': ' + ', '.join(sorted(names[r])[:12]) + (', …' if len(names[r]) > 12 else '')) if names[r] else ''
            g += f"  <ItemGroup Label=\"held out\">\n    <!-- {r}{detail} -->\n" + "".join(f'    <Compile Remove="{k}" />\n' for k in sorted(groups[r])) + "  </ItemGroup>\n"
            readme.append((os.path.basename(pdir), r + detail, sorted(groups[r])))
        g += "  <!-- held out: end -->\n"
        s = s.replace("</Project>", g + "</Project>")
    open(proj, 'w').write(s)
out = []
for part, r, files in readme:
    out.append(f"- **{part}**, {r} ({len(files)}): " + ", ".join(f"`{x[4:] if x.startswith('src/') else x}`" for x in files))
open(root + '/.heldout.md', 'w').write("\n".join(out) + "\n")
