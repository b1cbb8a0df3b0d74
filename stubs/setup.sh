#!/usr/bin/env bash
# Installs what the drivers and tests need on a new machine: socat for the serial line, and the
# native driver stand-in (stubs/native) built and installed at the paths the DllImports name.
set -e
cd "$(dirname "$0")"
command -v socat >/dev/null || { apt-get update -qq && apt-get install -y -qq socat; }
mkdir -p /x64
gcc -shared -fPIC -O2 -Wall -o /x64/WELDAVIK.Weigh.DJ.AOT.dll native/weigh.c -lpthread
cp /x64/WELDAVIK.Weigh.DJ.AOT.dll /x64/WELDAVIK.Weigh.YH.AOT.dll
