# Writes UCDTables.bin (read by UCDTables.cs) from the Unicode character database that
# Debian's unicode-data package installs in /usr/share/unicode (15.0.0): python3 UCDTables.py
import os, re, struct
HERE=os.path.dirname(os.path.abspath(__file__))
U='/usr/share/unicode/'
enums=open(os.path.join(HERE,'../../GrapeCity/Common/Resources/CompoundArchiver.cs')).read()
sc_block=enums[enums.index('enum ScriptCode'):]
sc_block=sc_block[:sc_block.index('\n}')]
SCNUM={m.group(1):int(m.group(2)) for m in re.finditer(r'\b(\w+) = (\d+),?', sc_block)}
BIDI='AL AN B BN CS EN ES ET FSI L LRE LRI LRO NSM ON PDF PDI R RLE RLI RLO S WS'.split()
GC='Lu Ll Lt Lm Lo Mn Mc Me Nd Nl No Pc Pd Ps Pe Pi Pf Po Sm Sc Sk So Zs Zl Zp Cc Cf Cs Co Cn'.split()
GB='Control CR E_Base E_Base_GAZ E_Modifier Extend Glue_After_Zwj L LF LV LVT Prepend Regional_Indicator SpacingMark T V Other ZWJ'.split()
WB='Other CR LF Newline Extend ZWJ Regional_Indicator Format Katakana Hebrew_Letter ALetter Single_Quote Double_Quote MidNumLet MidLetter MidNum Numeric ExtendNumLet E_Base E_Modifier Glue_After_Zwj E_Base_GAZ'.split()
EAW='A F H N Na W'.split()
VO='U R Tu Tr'.split()
JT='C D L R T U'.split()

def parse(path, missing=True):
    """{code point: value}; the @missing defaults are applied first."""
    vals={}
    lines=open(path,encoding='utf8').read().split('\n')
    for l in lines:
        m=re.match(r'#\s*@missing:\s*([0-9A-F]+)\.\.([0-9A-F]+)\s*;\s*([^;#]+)',l)
        if m and missing:
            a,b=int(m.group(1),16),int(m.group(2),16)
            for c in range(a,b+1): vals[c]=m.group(3).strip()
    for l in lines:
        l=l.split('#')[0].strip()
        if not l: continue
        f=[x.strip() for x in l.split(';')]
        r=f[0].split('..'); a=int(r[0],16); b=int(r[-1],16)
        for c in range(a,b+1): vals[c]=f[1]
    return vals

def lookup(vals, names, default):
    """A UCDLookup table: the runs of code points whose value is not the default."""
    recs=[]; run=None
    for c in sorted(vals):
        v=vals[c]
        if v not in names: v=default
        idx=names.index(v) if isinstance(names,list) else names[v]
        if v==default: run=None; continue
        if run and run[1]==c-1 and run[2]==idx and c-run[0]<65536: run[1]=c
        else:
            run=[c,c,idx]; recs.append(run)
    out=struct.pack('>H',len(recs))
    for a,b,v in recs: out+=struct.pack('>BBBHB',a>>16,(a>>8)&255,a&255,b-a,v)
    return out

def pairs(mapping):
    """A UCDLookup table of single code points, each with a 16-bit value in Value and Value2."""
    recs=sorted(mapping.items())
    out=struct.pack('>H',len(recs))
    for c,d in recs:
        a=c|0x800000; d&=0xFFFF
        out+=struct.pack('>BBBBBB',a>>16,(a>>8)&255,a&255,0,d>>8,d&255)
    return out

# script long name -> ISO code
alias={}
for l in open(U+'PropertyValueAliases.txt'):
    f=[x.strip() for x in l.split('#')[0].split(';')]
    if len(f)>=3 and f[0]=='sc':
        for n in f[1:]: alias[n]=f[1]
data=b''
data+=lookup(parse(U+'extracted/DerivedBidiClass.txt'), BIDI, 'L')
data+=lookup(parse(U+'extracted/DerivedGeneralCategory.txt'), GC, 'Cn')
data+=lookup(parse(U+'auxiliary/GraphemeBreakProperty.txt'), GB, 'Other')
data+=lookup(parse(U+'auxiliary/WordBreakProperty.txt'), WB, 'Other')
data+=lookup(parse(U+'EastAsianWidth.txt'), EAW, 'N')
data+=lookup(parse(U+'VerticalOrientation.txt'), VO, 'R')
data+=lookup(parse(U+'extracted/DerivedJoiningType.txt'), JT, 'U')
scripts=parse(U+'Scripts.txt', False)
codes=sorted({SCNUM.get(alias.get(v,v),999) for v in scripts.values()} | {999})
scv={c:str(SCNUM.get(alias.get(v,v),999)) for c,v in scripts.items()}
data+=lookup(scv, {str(k):i for i,k in enumerate(codes)}, '999')
sets=[]; scx={}
for c,v in parse(U+'ScriptExtensions.txt', False).items():
    s=tuple(SCNUM.get(alias.get(n,n),999) for n in v.split())
    if s not in sets: sets.append(s)
    scx[c]=str(sets.index(s)+1)
data+=lookup(scx, {str(i+1):i+1 for i in range(len(sets))}, '0')
mir={}
for l in open(U+'BidiMirroring.txt'):
    l=l.split('#')[0].strip()
    if l:
        a,b=[int(x.strip(),16) for x in l.split(';')]; mir[a]=b-a
data+=pairs(mir)
br={}
for l in open(U+'BidiBrackets.txt'):
    l=l.split('#')[0].strip()
    if l:
        f=[x.strip() for x in l.split(';')]; a=int(f[0],16); b=int(f[1],16)
        assert abs(b-a)<128
        br[a]=((1 if f[2]=='o' else 2)<<8)|((b-a)&255)
data+=pairs(br)
data+=struct.pack('>H',len(codes))+b''.join(struct.pack('>H',c) for c in codes)
data+=struct.pack('>H',len(sets))
for s in sets: data+=struct.pack('>B',len(s))+b''.join(struct.pack('>H',c) for c in s)
open(os.path.join(HERE,'UCDTables.bin'),'wb').write(data)
