#!/bin/sh
# Installer of the stand-in repository's update packet: changes nothing on this machine and
# reports what it would have installed.
echo "Troubleshooting 1.1.0.0 installed ($(wc -c < payload.bin) bytes)."
