import subprocess
# Rewrites the README section "Not compiling yet" from .heldout.md (written by groups.py).
root = subprocess.run(['git','rev-parse','--show-toplevel'],capture_output=True,text=True).stdout.strip()
p=root+'/README.md'; s=open(p).read()
m="### Not compiling yet\n\n"; i=s.index(m)+len(m)
open(p,'w').write(s[:i]+open(root+'/.heldout.md').read())
