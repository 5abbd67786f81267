#!/usr/bin/env bash
# Installs what the build, the start and the tests need on a new Debian machine.
set -euo pipefail
cd "$(dirname "$0")"

packages="libsdl2-2.0-0 libopenal-dev libfreeimage-dev libfreetype6 fonts-dejavu-core ffmpeg xvfb xauth xdotool imagemagick"
SUDO=""
[ "$(id -u)" -eq 0 ] || SUDO="sudo"
missing=""
for package in $packages; do
    dpkg -s "$package" >/dev/null 2>&1 || missing="$missing $package"
done
if [ -n "$missing" ]; then
    $SUDO apt-get update -qq
    DEBIAN_FRONTEND=noninteractive $SUDO apt-get install -y -qq $missing
fi

# The content builder looks for ffmpeg and ffprobe under these names only.
$SUDO ln -sf "$(command -v ffmpeg)" /usr/local/bin/mgcb-ffmpeg
$SUDO ln -sf "$(command -v ffprobe)" /usr/local/bin/mgcb-ffprobe

dotnet tool restore
