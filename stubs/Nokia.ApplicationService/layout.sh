#!/bin/sh
# Stand-in layout: makes the folder $1 (the stand-in's build output) usable as ProgramFiles(x86)
# for ApplicationServiceMain, which looks for
#   <ProgramFiles(x86)>/Common Files\Nokia\Application Service\Nokia.ApplicationService.exe
# Under Mono, Process.Start checks that path with "\" turned into "/" (the real tree below), and
# then runs mono on the path as written, so a file named with literal backslashes must also be the
# program itself; as it lies in $1, the program's DLLs beside it are found.
set -e
cd "$1"
mkdir -p "Common Files/Nokia/Application Service"
ln -sf ../../../Nokia.ApplicationService.exe "Common Files/Nokia/Application Service/Nokia.ApplicationService.exe"
ln -sf Nokia.ApplicationService.exe 'Common Files\Nokia\Application Service\Nokia.ApplicationService.exe'
