#!/bin/sh
# Installer of the stand-in repository's packet of the installed version: changes nothing.
echo "Installed."
